/*
 * Pins GetPasswordHash to a fixed hex digest for the seeded admin password, and to null for an
 * empty password.
 */
using NgAspCrm.Model.Services;
using Xunit;

namespace NgAspCrm.Tests
{
    public class ServiceHelperTests
    {
        [Fact]
        public void PasswordHashIsTheMd5HexOfTheSeededAdmin()
        {
            Assert.Equal("21116c86a1014b6bfdd29734201ca434", ServiceHelper.GetPasswordHash("admin"));
            Assert.Null(ServiceHelper.GetPasswordHash(""));
        }
    }
}
