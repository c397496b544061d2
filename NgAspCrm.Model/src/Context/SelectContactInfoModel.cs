/*
 * Id-and-name pair, keyed on Id, for choosing a contact.
 */
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class SelectContactInfoModel
    {
        [Key]
        public string Id { get; set; }
        public string ContactName { get; set; }
    }
}
