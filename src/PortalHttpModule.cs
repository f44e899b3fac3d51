/*
 * Blocks page requests by permission once a user is signed in, and redirects refused requests to
 * Portal/Error/NoAuthPage.htm. Init reads two pipe-separated app settings into lowercased arrays
 * and hooks AcquireRequestState. The handler trims the application path off the request path and
 * passes the result to CheckPageAuth. That check allows, in order: extensions that are not listed,
 * excluded pages, and URLs already cached in the session's PageAuth hashtable. Otherwise it counts
 * T_PTL_MODULE rows under permission control that link to the URL.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using VALRELIO.Services.Identification;
using VALRELIO.Runtime.DataService;

namespace VALRELIO.Portal.Service
{
    //页面加载时判断所有访问页面（htm）是否有访问权限
    public class PortalHttpModule : IHttpModule
    {
        /// <summary>
        /// It is matched against HttpRequest.CurrentExecutionFilePathExtension, which includes the
        /// leading dot, so entries need the dot, e.g. ".htm". When the setting is absent this stays
        /// null and every page is allowed.
        /// </summary>
        private string[] checkPageTypes;                        //要检查权限的页面后缀（configuratin文件配置，用三角號[|]分隔）
        /// <summary>
        /// Entries must equal the lowercased, application-relative path exactly, e.g.
        /// "portal/login.htm".
        /// </summary>
        private string[] exculdePages;                          //不用检查权限的页面URL（configuratin文件配置，用三角號[|]分隔）

        #region IHttpModule 成员

        public void Dispose()
        {
            
        }

        public void Init(HttpApplication context)
        {
            string checkPageExtensions = ConfigurationManager.AppSettings["PortalCheckPageTypes"];
            if (!string.IsNullOrEmpty(checkPageExtensions))
            {
                // Lowercasing here, together with lowercasing the extension and the URL later,
                // makes both comparisons case-insensitive. Spaces around a '|' stay part of an
                // entry and would then never match.
                this.checkPageTypes = checkPageExtensions.ToLower().Split('|');
            }

            string exculdePageString = ConfigurationManager.AppSettings["PortalCheckExculdePages"];
            if (!string.IsNullOrEmpty(exculdePageString))
            {
                this.exculdePages = exculdePageString.ToLower().Split('|');
            }

            // AcquireRequestState is used because session state is available from this event on.
            context.AcquireRequestState += new EventHandler(context_AcquireRequestState);
        }

        #endregion

        private void context_AcquireRequestState(object sender, EventArgs e)
        {
            // Requests without a session or a current user pass through unchecked.
            if (SessionContext.Current == null || VALRELIOUser.CurrentUser == null)
            {
                return;
            }

            long userID = VALRELIOUser.CurrentUser.UserId;
            HttpApplication httpApp = (HttpApplication)sender;

            //获得请求的URL
            string requestUrl = null;
            // For example, with ApplicationPath "/" the path "/Portal/a.htm" gives "Portal/a.htm".
            // The application root itself leaves requestUrl null, and the request passes.
            if (httpApp.Request.Url.AbsolutePath.Length > httpApp.Request.ApplicationPath.Length)
            {
                requestUrl = httpApp.Request.Url.AbsolutePath.Substring(httpApp.Request.ApplicationPath.Length);
            }
            if (string.IsNullOrEmpty(requestUrl))
            {
                return;
            }

            if (CheckPageAuth(userID, httpApp.Request, requestUrl))
            {
                return;
            }
            // Passing true ends the current response after the redirect.
            httpApp.Response.Redirect(httpApp.Request.ApplicationPath + "Portal/Error/NoAuthPage.htm", true);
        }

        /// <summary>
        /// 检验用户访问页面是否有权限
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="request">要访问的Request</param>
        /// <param name="requestUrl">Request对应的URL</param>
        /// <returns>true，有访问权限；false，没有访问权限</returns>
        private bool CheckPageAuth(long userID, HttpRequest request, string requestUrl)
        {
            //ignore页面不检查权限
            if (checkPageTypes == null || !checkPageTypes.Contains(request.CurrentExecutionFilePathExtension.ToLower()))
            {
                return true;
            }
            requestUrl = requestUrl.ToLower();

            //配置文件中排除页面不检查权限
            if (exculdePages != null && exculdePages.Contains(requestUrl))
            {
                return true;
            }

            //Session保存页面权限，所有有访问权限页面直接返回true
            System.Collections.Hashtable pageAuth = SessionContext.Current["PageAuth"] as System.Collections.Hashtable;
            // A hit requires the keys to be lowercased, application-relative URLs.
            if (pageAuth != null && pageAuth.ContainsKey(requestUrl))
            {
                return true;
            }

            //根据URL查询相关功能项是否被控制权限
            List<DataParameter> parameters = new List<DataParameter>();
            DataParameter up = new DataParameter();
            up.ParameterName = ":URL";
            up.Value = requestUrl;
            parameters.Add(up);
            DataParameter up1 = new DataParameter();
            up1.ParameterName = ":URL_LK";
            // For "portal/a.htm", the two parameters match stored links "portal/a.htm" exactly and
            // "portal/a.htm?id=1" through LIKE.
            up1.Value = requestUrl + "?%";
            parameters.Add(up1);
            string sql = @"SELECT Count(1) AS F_COUNT FROM T_PTL_MODULE WHERE F_PERMISSION_CONTROL=1 AND F_DELETED=0 AND (LOWER(F_LINK_URL)="+up.ParameterName+" OR LOWER(F_LINK_URL) LIKE "+up1.ParameterName+")";
            System.Data.DataSet ds = GSqlDataAccess.SelectDataSet("default", sql, parameters.ToArray());
            int count = Int32.Parse(ds.Tables[0].Rows[0]["F_COUNT"].ToString());
            // A page under permission control that is missing from the session's PageAuth table is
            // refused. Unlisted or uncontrolled URLs are allowed.
            if (count > 0)
            {
                return false;
            }

            return true;
        }
    }
}
