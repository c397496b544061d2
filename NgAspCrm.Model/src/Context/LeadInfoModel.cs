/*
 * Flattened lead summary keyed by Id: FullName, AccountName, EmailAddress and User are single
 * display strings with no validation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class LeadInfoModel
    {
        [Key]
        public string Id { get; set; }
        public string FullName { get; set; }
        public string Status { get; set; }
        public string AccountName { get; set; }
        public string EmailAddress { get; set; }
        public string User { get; set; }
    }
}
