/*
 * Gives the tests the portal site's address and runs SQL on the site's "default" database.
 */
using System;
using System.IO;
using VALRELIO.Runtime.DataService;

namespace VALRELIO.Portal.Service.Tests
{
    /// <summary>
    /// The portal site stand-in that stubs/site-start.sh runs, and its "default" database.
    /// </summary>
    static class Portal
    {
        /// <summary>
        /// PORTAL_PORT overrides port 8086; the trailing slash lets page paths be appended
        /// directly.
        /// </summary>
        public static readonly string Url = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORTAL_PORT") ?? "8086") + "/";

        public static void Execute(string sql)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // Climbs from the base directory to the first folder that holds stubs. If no folder
            // does, GetDirectoryName reaches null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(dir, "stubs")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(dir, "stubs", "site", "App_Data"));
            GSqlDataAccess.ExecuteNonQuery("default", sql);
        }
    }
}
