// Stand-in for Microsoft AntiXSS's Microsoft.Security.Application.Sanitizer, which no registry here serves.
// Only the member that Framework.ServiceBehaviors calls; the work is handed on to the HtmlSanitizer package.
using Ganss.Xss;

namespace Microsoft.Security.Application
{
    public static class Sanitizer
    {
        public static string GetSafeHtmlFragment(string input)
        {
            return new HtmlSanitizer().Sanitize(input);
        }
    }
}
