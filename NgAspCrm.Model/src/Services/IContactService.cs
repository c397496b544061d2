/*
 * Declares contact operations on top of IService for the contact entity, pairing reads through
 * info and item models with writes that accept a ContactItemModel.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Model.Services {
    public interface IContactService : IService<contact> {
        IEnumerable<ContactInfoModel> GetContactInfo(ContactRequestModel request);

        ContactItemModel GetContactItem(string id);

        Task<IEnumerable<SelectContactInfoModel>> GetSelectContactInfo();
        
        /// <summary>
        /// Both writes return a bool once awaited.
        /// </summary>
        Task<bool> AddContactItemAsync(ContactItemModel item);

        Task<bool> UpdateContactItemAsync(ContactItemModel item);
        void DeleteContactItem(string id);
    }
}
