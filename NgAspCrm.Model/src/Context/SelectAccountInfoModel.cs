/*
 * Id-and-name pair, keyed on Id, for choosing an account.
 */
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class SelectAccountInfoModel
    {
        [Key]
        public string Id { get; set; }
        public string AccountName { get; set; }
    }
}
