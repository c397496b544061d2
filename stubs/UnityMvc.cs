/*
 * Stand-in for the Unity.Mvc package (not served here): the resolver and filter provider that
 * connect MVC to the Unity container, and a lifetime of one HTTP request. Only the members that
 * UnityWebActivator and UnityConfig call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Microsoft.Practices.Unity.Mvc
{
    public class UnityDependencyResolver : IDependencyResolver
    {
        private readonly IUnityContainer container;

        public UnityDependencyResolver(IUnityContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// MVC asks for many interfaces nobody registers; null tells it to use its own default.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if ((serviceType.IsInterface || serviceType.IsAbstract) && !container.IsRegistered(serviceType))
            {
                return null;
            }
            return container.Resolve(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return container.ResolveAll(serviceType);
        }
    }

    public class UnityFilterAttributeFilterProvider : FilterAttributeFilterProvider
    {
        private readonly IUnityContainer container;

        public UnityFilterAttributeFilterProvider(IUnityContainer container)
        {
            this.container = container;
        }

        protected override IEnumerable<FilterAttribute> GetControllerAttributes(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
        {
            return BuildUp(base.GetControllerAttributes(controllerContext, actionDescriptor));
        }

        protected override IEnumerable<FilterAttribute> GetActionAttributes(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
        {
            return BuildUp(base.GetActionAttributes(controllerContext, actionDescriptor));
        }

        private IEnumerable<FilterAttribute> BuildUp(IEnumerable<FilterAttribute> attributes)
        {
            var list = attributes.ToList();
            foreach (var attribute in list)
            {
                container.BuildUp(attribute.GetType(), attribute);
            }
            return list;
        }
    }
}

namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// One instance per HTTP request, kept in HttpContext.Current.Items.
    /// </summary>
    public class PerRequestLifetimeManager : LifetimeManager
    {
        private readonly object key = new object();

        public override object GetValue()
        {
            return HttpContext.Current.Items[key];
        }

        public override void SetValue(object newValue)
        {
            HttpContext.Current.Items[key] = newValue;
        }

        public override void RemoveValue()
        {
            HttpContext.Current.Items.Remove(key);
        }
    }
}
