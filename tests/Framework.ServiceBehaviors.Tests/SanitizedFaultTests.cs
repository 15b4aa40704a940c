/*
 * Sends script and bold markup through a rethrowing operation and expects the error message back
 * sanitized, with the script element dropped and the bold kept. JSON is the default; with
 * format=xml the kept markup is entity-escaped instead, while JSON escapes only the slash.
 */
using System.ServiceModel.Web;
using Xunit;

namespace Framework.ServiceBehaviors.Tests
{
    public class SanitizedFaultTests
    {
        [Fact]
        public void UnhandledExceptionComesBackAsSanitizedJsonOrXml()
        {
            using (Hosting.Open(new WebServiceHost(typeof(WebService))))
            {
                string mediaType;
                var json = Hosting.Get("http://localhost:8731/web/fail-loudly?text=<script>alert(1)</script><b>kept</b>", out mediaType);
                Assert.Equal("{\"ErrorMessage\":\"<b>kept<\\/b>\"}", json);
                Assert.Equal("application/json", mediaType);

                var xml = Hosting.Get("http://localhost:8731/web/fail-loudly?text=<script>alert(1)</script><b>kept</b>&format=xml", out mediaType);
                Assert.Equal("<ErrorResponse><ErrorMessage>&lt;b&gt;kept&lt;/b&gt;</ErrorMessage></ErrorResponse>", xml);
                Assert.Equal("application/xml", mediaType);
            }
        }
    }
}
