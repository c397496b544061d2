/*
 * Binds a request value as a trimmed string, so " Ann " becomes "Ann"; a missing or empty value
 * binds as null, but whitespace-only input becomes an empty string.
 */
using System.Web.Mvc;

namespace NgAspCrm.Web.Binders
{
    public class TrimModelBinder : IModelBinder
    {
        public object BindModel(ControllerContext controllerContext, ModelBindingContext bindingContext)
        {
            var valueProviderResult = bindingContext.ValueProvider.GetValue(bindingContext.ModelName);

            if (valueProviderResult == null || string.IsNullOrEmpty(valueProviderResult.AttemptedValue))
            {
                return null;
            }

            return valueProviderResult.AttemptedValue.Trim();
        }
    }
}
