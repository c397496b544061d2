/*
 * Connects the shared Unity container to MVC at start-up, so controllers and filter attributes get
 * their dependencies from it, and disposes the container at shutdown.
 */
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.Mvc;
using System.Linq;
using System.Web.Mvc;

namespace NgAspCrm.Web.App_Start
{
    /// <summary>Provides the bootstrapping for integrating Unity with ASP.NET MVC.</summary>
    public static class UnityWebActivator
    {
        /// <summary>Integrates Unity when the application starts.</summary>
        public static void Start()
        {
            var container = UnityConfig.GetConfiguredContainer();
            // Replaces MVC's default attribute filter provider with Unity's; First() throws once
            // the default provider is gone, so Start must run only once.
            FilterProviders.Providers.Remove(FilterProviders.Providers.OfType<FilterAttributeFilterProvider>().First());
            FilterProviders.Providers.Add(new UnityFilterAttributeFilterProvider(container));
            DependencyResolver.SetResolver(new UnityDependencyResolver(container));
        }

        /// <summary>Disposes the Unity container when the application is shut down.</summary>
        public static void Shutdown()
        {
            var container = UnityConfig.GetConfiguredContainer();
            container.Dispose();
        }
    }
}
