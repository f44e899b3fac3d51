<%@ WebService Language="C#" Class="VALRELIO.Portal.WebServices.ModuleService" %>
// Stand-in for the portal web application's module web service: it keeps the modules registered with it
// in memory and answers from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using VALRELIO.Portal.Service;
using VALRELIO.Runtime.Metadata.Model;

namespace VALRELIO.Portal.WebServices
{
    [WebService(Namespace = "http://modules.example/")]
    [SoapDocumentService(RoutingStyle = SoapServiceRoutingStyle.RequestElement)]
    public class ModuleService : WebService
    {
        private static readonly List<ModuleMeta> _modules = new List<ModuleMeta>();

        private static ModuleMeta Find(string moduleCode)
        {
            return _modules.FirstOrDefault(m => m.ModuleCode == moduleCode);
        }

        [WebMethod]
        public bool ExistModule(string moduleCode)
        {
            lock (_modules) return Find(moduleCode) != null;
        }

        /// IsSyncMenu is accepted; this stand-in keeps no menus.
        [WebMethod]
        public bool RegistModuleMenus(ModuleMeta[] modules, bool IsSyncMenu)
        {
            lock (_modules)
            {
                foreach (ModuleMeta module in modules)
                {
                    ModuleMeta old = Find(module.ModuleCode);
                    module.ModuleId = old != null ? old.ModuleId : _modules.Select(m => m.ModuleId).DefaultIfEmpty(0).Max() + 1;
                    module.CreateDate = DateTime.Now;
                    _modules.Remove(old);
                    _modules.Add(module);
                }
            }
            return true;
        }

        [WebMethod]
        public bool DeleteModules(string[] moduleCodes)
        {
            lock (_modules) return _modules.RemoveAll(m => moduleCodes.Contains(m.ModuleCode)) > 0;
        }

        [WebMethod]
        public bool ChangeModules(string[] moduleCodes, bool isEnable)
        {
            lock (_modules)
            {
                List<ModuleMeta> changed = _modules.Where(m => moduleCodes.Contains(m.ModuleCode)).ToList();
                changed.ForEach(m => m.Enabled = isEnable);
                return changed.Count > 0;
            }
        }

        /// The biz full code's parts, then the page name: "Sys > User > Page".
        [WebMethod]
        public string GetPagePathName(string PageCode)
        {
            lock (_modules)
            {
                ModuleMeta module = Find(PageCode);
                return module == null ? "" : module.BizFullcode.Replace(".", " > ") + " > " + module.ModuleName;
            }
        }

        /// The module as XML.
        [WebMethod]
        public string GetModuleByCode(string moduleCode)
        {
            StringWriter writer = new StringWriter();
            lock (_modules) new XmlSerializer(typeof(ModuleMeta)).Serialize(writer, Find(moduleCode));
            return writer.ToString();
        }

        /// The register script of the biz code's pages, made by the project's own GetRegisterPageScript.
        [WebMethod]
        public string GetScriptPagesByBizcode(string fullcode)
        {
            List<PageInfo> pages;
            lock (_modules) pages = _modules.Where(m => m.BizFullcode == fullcode).Select(m => new PageInfo { PageCode = m.ModuleCode, PageName = new MultilingualField(m.ModuleName),
                Url = m.LinkUrl, PageDescription = new MultilingualField(m.Description), BizFullCode = m.BizFullcode }).ToList();
            return PortalServiceFactory.GetService<IPageService>().GetRegisterPageScript(pages, 0, 0);
        }

        [WebMethod]
        public ModuleMeta[] GetPagesByBizcode(string fullcode)
        {
            lock (_modules) return _modules.Where(m => m.BizFullcode == fullcode).ToArray();
        }
    }
}
