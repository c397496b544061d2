/*
 * Flat account summary holding an Id marked as key by [Key], plus name, city, phone and a user
 * string, none of them validated.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace NgAspCrm.Model.Context
{
    public class AccountInfoModel
    {
        [Key]
        public string Id { get; set; }

        public string AccountName { get; set; }

        public string City { get; set; }

        public string Phone { get; set; }

        public string User { get; set; }      
    }
}
