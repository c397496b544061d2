/*
 * User id, full name and a non-nullable admin flag describing the user behind a web request.
 */
namespace NgAspCrm.Model.Context
{
    public class WebUserModel
    {
        public string UserId { get; set; }
        public bool IsAdmin { get; set; }
        public string FullName { get; set; }
    }
}
