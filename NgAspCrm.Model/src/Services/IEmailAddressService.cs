using System;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;
using System.Collections.Generic;

namespace NgAspCrm.Model.Services {
    /// <summary>
    /// Stores e-mail addresses for a record in another module.
    /// </summary>
    public interface IEmailAddressService : IService<email_address> {
        /// <summary>
        /// The owning record is identified by a module name plus an id.
        /// </summary>
        void SaveEmailAddresses(string module, string id, DateTime? dateModified, IEnumerable<EmailAddressItemModel> addresses);

        /// <summary>
        /// The live addresses of the record that SaveEmailAddresses stored under the module name.
        /// </summary>
        IEnumerable<EmailAddressItemModel> GetEmailAddresses(string module, string id);
    }
}
