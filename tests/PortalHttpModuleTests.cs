/*
 * Sends real GET requests to the running site and checks which ones the portal's HTTP module
 * redirects. The constructor seeds six module rows, and only signed-in requests for Controlled.htm
 * and Query.htm get a 302. Query.htm is stored with "?id=1" but requested without it. Free.htm has
 * permission control 0 and Deleted.htm is marked deleted. Excluded.htm and Other.txt pass although
 * both are controlled.
 */
using System.Net;
using Xunit;

namespace VALRELIO.Portal.Service.Tests
{
    /// <summary>
    /// PortalHttpModule as the site stand-in runs it, over HTTP.
    /// </summary>
    public class PortalHttpModuleTests
    {
        public PortalHttpModuleTests()
        {
            // INSERT OR REPLACE with the fixed ids 9001 to 9006 lets the constructor run before
            // each test without adding duplicate rows.
            Portal.Execute(@"INSERT OR REPLACE INTO T_PTL_MODULE (F_MODULE_ID, F_MODULE_CODE, F_LINK_URL, F_DELETED, F_PERMISSION_CONTROL) VALUES
                (9001, 'Controlled', 'Portal/Pages/Controlled.htm', 0, 1), (9002, 'Free', 'Portal/Pages/Free.htm', 0, 0),
                (9003, 'Excluded', 'Portal/Pages/Excluded.htm', 0, 1), (9004, 'Other', 'Portal/Pages/Other.txt', 0, 1),
                (9005, 'Deleted', 'Portal/Pages/Deleted.htm', 1, 1), (9006, 'Query', 'Portal/Pages/Query.htm?id=1', 0, 1)");
        }

        private static HttpWebResponse Get(string page, bool signedIn)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Portal.Url + page);
            // Without this, the client would follow the 302 and the test would see the status of
            // the no-auth page instead.
            request.AllowAutoRedirect = false;
            if (signedIn)
            {
                request.Headers.Add(HttpRequestHeader.Cookie, "VALRELIO.UserId=7");
            }
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e)
            {
                // GetResponse throws WebException for error statuses; returning its Response lets
                // the status still be checked.
                return (HttpWebResponse)e.Response;
            }
        }

        [Fact]
        public void ControlledPageIsRedirectedToNoAuthPageForSignedInUser()
        {
            using (HttpWebResponse response = Get("Portal/Pages/Controlled.htm", true))
            {
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.Equal("/Portal/Error/NoAuthPage.htm", response.Headers["Location"]);
            }
        }

        [Theory]
        [InlineData("Portal/Pages/Controlled.htm", false, HttpStatusCode.OK)]
        [InlineData("Portal/Pages/Free.htm", true, HttpStatusCode.OK)]
        [InlineData("Portal/Pages/Excluded.htm", true, HttpStatusCode.OK)]
        [InlineData("Portal/Pages/Other.txt", true, HttpStatusCode.OK)]
        [InlineData("Portal/Pages/Deleted.htm", true, HttpStatusCode.OK)]
        [InlineData("Portal/Pages/Query.htm", true, HttpStatusCode.Found)]
        public void OnlySignedInRequestsForControlledCheckedPagesAreRedirected(string page, bool signedIn, HttpStatusCode expected)
        {
            using (HttpWebResponse response = Get(page, signedIn))
            {
                Assert.Equal(expected, response.StatusCode);
            }
        }
    }
}
