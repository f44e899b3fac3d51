// Stand-in for the VALRELIO sign-in service (VALRELIO.Services.Identification): the signed-in user is the id
// in the request's cookie "VALRELIO.UserId"; one SessionContext is kept per user. Outside a web request, or
// without the cookie, there is no user and no session.
using System.Collections;
using System.Collections.Concurrent;
using System.Web;

namespace VALRELIO.Services.Identification
{
    public class VALRELIOUser
    {
        public const string CookieName = "VALRELIO.UserId";

        public long UserId { get; private set; }

        public static VALRELIOUser CurrentUser
        {
            get
            {
                HttpCookie cookie = HttpContext.Current == null ? null : HttpContext.Current.Request.Cookies[CookieName];
                long userId;
                return cookie != null && long.TryParse(cookie.Value, out userId) ? new VALRELIOUser { UserId = userId } : null;
            }
        }
    }

    public class SessionContext
    {
        private static readonly ConcurrentDictionary<long, SessionContext> _sessions = new ConcurrentDictionary<long, SessionContext>();
        private readonly Hashtable _items = new Hashtable();

        public static SessionContext Current
        {
            get
            {
                VALRELIOUser user = VALRELIOUser.CurrentUser;
                return user == null ? null : _sessions.GetOrAdd(user.UserId, id => new SessionContext());
            }
        }

        public object this[string key]
        {
            get { return _items[key]; }
        }
    }
}
