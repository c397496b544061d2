/*
 * Flat contact summary keyed by Id through [Key], holding name, title, account name, email, work
 * phone and a user string, none of them validated.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class ContactInfoModel
    {
        [Key]
        public string Id { get; set; }

        public string FullName { get; set; }

        public string Title { get; set; }

        public string AccountName { get; set; }

        public string EmailAddress { get; set; }

        public string PhoneWork { get; set; }

        public string User { get; set; }      
    }
}
