/*
 * Drives IPageService against the running portal site at Portal.Url. Pages are registered, read
 * back as entities, a path name, XML and a script, switched between statuses and unregistered. The
 * overloads without a service URL are checked to take the site from HttpContext.Current. Bad
 * input, a missing web request and server errors are checked to surface as
 * VALRELIOPortalBizException. Tests that set HttpContext.Current or need the factory's first call
 * run in a fresh AppDomain, whose statics start empty and which is unloaded afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using VALRELIO.Portal.Biz.Exceptions;
using VALRELIO.Runtime.Metadata.Model;
using Xunit;

namespace VALRELIO.Portal.Service.Tests
{
    public class PageServiceTests
    {
        private readonly IPageService service = PortalServiceFactory.GetService<IPageService>();
        /// <summary>
        /// The "&amp;" tests escaping in the XML answer, and the single dot sets the levels of the
        /// path name.
        /// </summary>
        private readonly string bizCode = "Test" + Guid.NewGuid().ToString("N") + ".R&D";

        private PageInfo Page(string code, string url)
        {
            return new PageInfo { PageCode = code, PageName = new MultilingualField("Name of " + code), Url = url, PageDescription = new MultilingualField("About <" + code + ">"), BizFullCode = bizCode };
        }

        [Fact]
        public void PagesRegisteredWithThePortalAreAnsweredChangedAndRemoved()
        {
            string a = bizCode + ".A", b = bizCode + ".B";
            Assert.True(service.RegisterPage(Portal.Url, new List<PageInfo> { Page(a, "Orders/A.htm?x=1&y=2") }));
            Assert.True(service.RegisterPage(Portal.Url, new List<PageInfo> { Page(b, "Orders/B.htm") }, false));

            Assert.True(service.IsExistPage(Portal.Url, a));
            IList<ModuleMeta> pages = service.GetPagesByBizcode(Portal.Url, bizCode);
            Assert.Equal(new[] { a, b }, pages.Select(p => p.ModuleCode));
            ModuleMeta first = pages[0];
            // Names, URLs and descriptions come back unescaped. A fresh page has ModuleType 1 as a
            // long and is neither enabled nor deleted.
            Assert.Equal(new object[] { "Name of " + a, "Orders/A.htm?x=1&y=2", "About <" + a + ">", bizCode, 1L, false, false },
                new object[] { first.ModuleName, first.LinkUrl, first.Description, first.BizFullcode, first.ModuleType, first.Enabled, first.Deleted });
            Assert.True(first.ModuleId > 0 && first.CreateDate > DateTime.Today.AddDays(-1));

            // Used enables only page b and leaves a disabled; Stop then disables b again.
            Assert.True(service.ChangePagestatus(Portal.Url, new[] { b }, EnumPagestus.Used));
            Assert.Equal(new[] { false, true }, service.GetPagesByBizcode(Portal.Url, bizCode).Select(p => p.Enabled));
            Assert.True(service.ChangePagestatus(Portal.Url, new[] { b }, EnumPagestus.Stop));
            Assert.False(service.GetPagesByBizcode(Portal.Url, bizCode)[1].Enabled);

            // Dots in the business code become " > " and the page name comes last, so "TestX.R&D"
            // gives "TestX > R&D > Name of TestX.R&D.A".
            Assert.Equal(bizCode.Replace(".", " > ") + " > Name of " + a, service.GetPagePathName(Portal.Url, a));
            Assert.Contains("<ModuleCode>" + a.Replace("&", "&amp;") + "</ModuleCode>", service.GetPageByCode(Portal.Url, a));
            string script = service.GetPagesByFullcode(Portal.Url, bizCode);
            Assert.Contains("F_MODULE_CODE = '" + a + "'", script);
            Assert.Contains("F_MODULE_CODE = '" + b + "'", script);

            Assert.True(service.UnRegisterPage(Portal.Url, new[] { a, b }));
            Assert.False(service.IsExistPage(Portal.Url, a));
            Assert.Empty(service.GetPagesByBizcode(Portal.Url, bizCode));
        }

        [Fact]
        public void OverloadsWithoutServiceUrlUseTheCurrentWebRequest()
        {
            // The request runs in an AppDomain of its own, as ASP.NET runs it: under Mono, System.Web takes over
            // the configuration of the domain it starts in.
            RunInOwnDomain(RegisterInWebRequest);
        }

        private static void RunInOwnDomain(CrossAppDomainDelegate job)
        {
            // The new domain takes this domain's setup, so it loads the same assemblies and
            // configuration file. Unloading in finally drops it even when an assertion fails.
            AppDomain host = AppDomain.CreateDomain("own domain", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                host.DoCallBack(job);
            }
            finally
            {
                AppDomain.Unload(host);
            }
        }

        private static void RegisterInWebRequest()
        {
            // An instance made inside the new domain gets its service from that domain's factory
            // and has a fresh code.
            PageServiceTests test = new PageServiceTests();
            string code = test.bizCode + ".Web";
            Assert.False(test.service.IsExistPage(Portal.Url, code));
            // The overloads without a URL take the site from this request. Its path lies below
            // Portal.Url, while the request set later uses the site root itself.
            HttpContext.Current = new HttpContext(new HttpRequest("", Portal.Url + "Portal/Default.aspx", ""), new HttpResponse(TextWriter.Null));
            Assert.True(test.service.RegisterPage(new List<PageInfo> { test.Page(code, "Web.htm") }));
            Assert.True(test.service.IsExistPage(code));
            Assert.Single(test.service.GetPagesByBizcode(test.bizCode));
            HttpContext.Current = new HttpContext(new HttpRequest("", Portal.Url, ""), new HttpResponse(TextWriter.Null));
            Assert.True(test.service.UnRegisterPage(new[] { code }));
            Assert.False(test.service.IsExistPage(code));
        }

        [Fact]
        public void FirstCallsAtOnceGetOneService()
        {
            for (int round = 0; round < 10; round++)
            {
                RunInOwnDomain(GetServiceAtOnce);
            }
        }

        private static void GetServiceAtOnce()
        {
            // The barrier holds all 16 threads until each one has arrived, so their first
            // GetService calls overlap.
            Barrier start = new Barrier(16);
            IPageService[] got = new IPageService[16];
            Thread[] threads = Enumerable.Range(0, 16).Select(i => new Thread(() =>
            {
                start.SignalAndWait();
                got[i] = PortalServiceFactory.GetService<IPageService>();
            })).ToArray();
            Array.ForEach(threads, t => t.Start());
            Array.ForEach(threads, t => t.Join());
            // All 16 results must be one instance; the ten rounds in fresh domains repeat this
            // race on the first call.
            Assert.Single(got.Distinct());
        }

        [Fact]
        public void BadArgumentsNoWebRequestAndServerErrorsThrowPortalExceptions()
        {
            // An empty service URL, an empty page code and an empty page list are each rejected
            // with a message naming the cause: server address, cannot be empty, Pages is empty.
            Assert.Contains("服务器地址", Assert.Throws<VALRELIOPortalBizException>(() => service.IsExistPage("", "A")).Message);
            Assert.Contains("不能为空", Assert.Throws<VALRELIOPortalBizException>(() => service.IsExistPage(Portal.Url, "")).Message);
            Assert.Contains("Pages为空", Assert.Throws<VALRELIOPortalBizException>(() => service.RegisterPage(Portal.Url, new List<PageInfo>())).Message);
            // Without HttpContext.Current, an overload that has no URL reports that this is not a
            // web request.
            Assert.Contains("不是web请求", Assert.Throws<VALRELIOPortalBizException>(() => service.GetPagePathName("A")).Message);
            // A URL with no application behind it gives a server error, wrapped in a message
            // saying that checking whether the page exists failed.
            VALRELIOPortalBizException error = Assert.Throws<VALRELIOPortalBizException>(() => service.IsExistPage(Portal.Url + "NoSuchApp/", "A"));
            Assert.Contains("判断页面是否存在时出错", error.Message);
        }
    }
}
