/*
 * Adds a string extension that runs text through the AntiXSS Sanitizer's GetSafeHtmlFragment and
 * passes null through unchanged.
 */
namespace Framework.ServiceBehaviors.EndpointBehaviors.ErrorHandler
{
    internal static class Extensions
    {
        public static string Sanitize(this string value)
        {
            if (value == null)
            {
                return null;
            }
            return Microsoft.Security.Application.Sanitizer.GetSafeHtmlFragment(value);
        }
    }
}
