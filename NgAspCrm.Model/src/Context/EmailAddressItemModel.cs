/*
 * One e-mail address of a contact or lead as shown on a form; its flags are plain bools, so
 * nullable flags from the tables must become true or false when copied in.
 */
using System.ComponentModel.DataAnnotations;

namespace NgAspCrm.Model.Context
{
    public class EmailAddressItemModel
    {
        [Key]
        public string Id { get; set; }
        public string EmailAddress { get; set; }
        public bool OptedOut { get; set; }
        public bool Invalid { get; set; }
        public bool Primary { get; set; }
    }
}
