/*
 * Keeps a record's email addresses in sync with an incoming list. Each address is matched by its
 * upper-cased form against stored email_address rows, which are inserted or updated as needed.
 * Each address is then linked to the record through an email_addr_bean_rel row keyed by module and
 * id. Links the incoming list no longer references are soft-deleted. GetEmailAddresses reads back
 * the live links joined to live addresses.
 */
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Context;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace NgAspCrm.Model.Services
{
    public class EmailAddressService : Service<email_address>, IEmailAddressService
    {

        private readonly IEmailAddressBeanService emailAddressBeanService;
        public EmailAddressService(IRepositoryAsync<email_address> repository, IEmailAddressBeanService emailAddressBeanService)
            : base(repository)
        {
            this.emailAddressBeanService = emailAddressBeanService;
        }

        /// <summary>
        /// dateModified must have a value whenever addresses has any item, since its Value is read
        /// for every item before the blank-address check runs.
        /// </summary>
        public void SaveEmailAddresses(string module, string id, DateTime? dateModified, IEnumerable<EmailAddressItemModel> addresses)
        {
            if (string.IsNullOrWhiteSpace(id))
                return;
            // Loads the record's active links once; the list serves both for matching incoming
            // addresses and for finding leftovers to delete afterwards.
            var beans = emailAddressBeanService.Queryable().Where(x => x.bean_id == id && x.bean_module == module && x.deleted == false).ToList();
            // Ids of links still referenced by the incoming list; any loaded link not in here is
            // soft-deleted by the final loop.
            var usedBeans = new List<string>();
            foreach (var item in addresses)
            {
                string emailAddressId = AddUpdateEmailAddress(dateModified.Value, item);
                if (!string.IsNullOrEmpty(emailAddressId))
                {
                    //insert or update bean
                    var bean = beans.Where(x => x.email_address_id == emailAddressId).FirstOrDefault();
                    if (bean != null)
                    {
                        usedBeans.Add(bean.id);
                        // Skips the write only when the primary flag is unchanged and reply_to is
                        // already false; otherwise it sets primary and clears reply_to.
                        if (bean.primary_address.Value == item.Primary)
                        {
                            if (!bean.reply_to_address.Value)
                                continue;
                        }
                        bean.primary_address = item.Primary;
                        bean.reply_to_address = false;
                        emailAddressBeanService.Update(bean);
                    }
                    else
                    {
                        // No active link exists for this address yet, so a new one is created with
                        // both timestamps set to dateModified.
                        bean = new email_addr_bean_rel()
                        {
                            id=Guid.NewGuid().ToString(),
                            email_address_id = emailAddressId,
                            bean_id = id,
                            bean_module = module,
                            primary_address = item.Primary,
                            reply_to_address = false,
                            date_created = dateModified,
                            date_modified = dateModified,
                            deleted = false
                        };
                        emailAddressBeanService.Insert(bean);
                    }
                }
            }
            //delete remove bean
            foreach (var bean in beans)
            {
                // Links are flagged deleted rather than removed, so they drop out of the queries
                // above, which filter on deleted == false.
                if (!usedBeans.Contains(bean.id))
                {
                    bean.deleted = true;
                    emailAddressBeanService.Update(bean);
                }
            }
        }

        public IEnumerable<EmailAddressItemModel> GetEmailAddresses(string module, string id)
        {
            // Both the link and the address must be live; the address is returned in the stored
            // email_address_low form.
            return (from bean in emailAddressBeanService.Queryable()
                    join address in Queryable() on bean.email_address_id equals address.id
                    where bean.bean_id == id && bean.bean_module == module && bean.deleted == false && address.deleted == false
                    select new EmailAddressItemModel
                    {
                        Id = address.id,
                        EmailAddress = address.email_address_low,
                        OptedOut = address.opt_out == true,
                        Invalid = address.invalid_email == true,
                        Primary = bean.primary_address == true
                    }).ToList();
        }

        private string AddUpdateEmailAddress(DateTime dateModified, EmailAddressItemModel item)
        {
            string emailAddressId = string.Empty;
            // A blank address yields an empty id, which makes the caller skip linking for that
            // item.
            if (string.IsNullOrWhiteSpace(item.EmailAddress))
                return emailAddressId;
            string email = item.EmailAddress.Trim();
            string emailAddrCaps = email.ToUpper();
            var emailAddress = this.Queryable().Where(x => x.email_address_caps == emailAddrCaps && x.deleted == false).FirstOrDefault();
            if (emailAddress == null || string.IsNullOrWhiteSpace(emailAddress.id))
            {
                emailAddress = new email_address()
                {
                    id = Guid.NewGuid().ToString(),
                    email_address_low = email,
                    email_address_caps = emailAddrCaps,
                    date_created = dateModified,
                    date_modified = dateModified,
                    deleted = false,
                    invalid_email = item.Invalid,
                    opt_out = item.OptedOut
                };
                Insert(emailAddress);
            }
            else
            {
                // Only the invalid and opt-out flags are updated on an existing row; its stored
                // address text and created date stay as they were.
                if (emailAddress.invalid_email != item.Invalid || emailAddress.opt_out != item.OptedOut)
                {
                    emailAddress.date_modified = dateModified;
                    emailAddress.invalid_email = item.Invalid;
                    emailAddress.opt_out = item.OptedOut;
                    Update(emailAddress);
                }
            }
            return emailAddress.id;
        }
    }
}
