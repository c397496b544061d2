/*
 * Builds the application's single Unity container and maps the data context, the unit of work, a
 * generic repository per entity and the domain services to their interfaces. The container is
 * created on the first GetConfiguredContainer call, and RegisterTypes runs once inside that
 * factory. The context and unit of work live per HTTP request, so everything resolved during one
 * request shares the same instances. Repositories and services have no lifetime manager, so
 * Unity's default transient lifetime gives a new instance on every resolve.
 */
using System;
using Microsoft.Practices.Unity;
using NgAspCrm.Infrastructure;
using NgAspCrm.Model.Services;
using NgAspCrm.Model.Context;

namespace NgAspCrm.Web.App_Start
{
	/// <summary>
	/// Specifies the Unity configuration for the main container.
	/// </summary>
	public class UnityConfig
	{

		/// <summary>
		/// Lazy&lt;T&gt; with its default thread-safe mode runs this factory at most once, even
		/// when the first requests arrive at the same time.
		/// </summary>
		private static Lazy<IUnityContainer> container = new Lazy<IUnityContainer>(() =>
		{
			var container = new UnityContainer();
			RegisterTypes(container);
			return container;
		});

		/// <summary>
		/// Gets the configured Unity container.
		/// </summary>
		public static IUnityContainer GetConfiguredContainer()
		{
			return container.Value;
		}

        /// <summary>
        /// Called from the lazy factory above; registering the same interface again on this
        /// container would replace the earlier mapping.
        /// </summary>
        public static void RegisterTypes(IUnityContainer container)
        {
            // Data context
            container.RegisterType<IDataContextAsync, CrmContext>(new PerRequestLifetimeManager());
            // Uses the same per-request lifetime as the context, so every service and repository
            // resolved in one request gets this same instance.
            container.RegisterType<IUnitOfWorkAsync, UnitOfWork>(new PerRequestLifetimeManager());
            
            // Repositories
			container.RegisterType<IRepositoryAsync<account>, Repository<account>>();
			container.RegisterType<IRepositoryAsync<accounts_contact>, Repository<accounts_contact>>();
			container.RegisterType<IRepositoryAsync<accounts_opportunity>, Repository<accounts_opportunity>>();
			container.RegisterType<IRepositoryAsync<campaign>, Repository<campaign>>();
			container.RegisterType<IRepositoryAsync<contact>, Repository<contact>>();
			container.RegisterType<IRepositoryAsync<currency>, Repository<currency>>();
			container.RegisterType<IRepositoryAsync<email_addr_bean_rel>, Repository<email_addr_bean_rel>>();
			container.RegisterType<IRepositoryAsync<email_address>, Repository<email_address>>();
			container.RegisterType<IRepositoryAsync<lead>, Repository<lead>>();
			container.RegisterType<IRepositoryAsync<opportunity>, Repository<opportunity>>();
			container.RegisterType<IRepositoryAsync<user>, Repository<user>>();

			// Services
			container.RegisterType<IAccountService, AccountService>();
			container.RegisterType<IAccountsContactService, AccountsContactService>();
			container.RegisterType<IAccountsOpportunityService, AccountsOpportunityService>();
			container.RegisterType<ICampaignService, CampaignService>();
			container.RegisterType<IContactService, ContactService>();
			container.RegisterType<ICurrencyService, CurrencyService>();
			container.RegisterType<IEmailAddressBeanService, EmailAddressBeanService>();
			container.RegisterType<IEmailAddressService, EmailAddressService>();
			container.RegisterType<ILeadService, LeadService>();
			container.RegisterType<IOpportunityService, OpportunityService>();
			container.RegisterType<IReportService, ReportService>();
			container.RegisterType<IUserService, UserService>();
		}
    }
}
