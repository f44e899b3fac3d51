// Does the callers' part and the event bus's part, as the portal and the VALRELIO platform would:
//   mono example/bin/Debug/net48/PortalExample.exe PORTAL_URL BIZ_CODE PAGE_CODE...
using System;
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Auth.Biz.Fn.Per.Entities;
using VALRELIO.Portal.Entities;
using VALRELIO.Portal.Service;
using VALRELIO.Portal.Services;
using VALRELIO.Runtime.Biz.Event;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Metadata.Model;

class Program
{
    /// <summary>
    /// Needs at least two arguments, the portal URL and the business code; with fewer, reading args
    /// throws IndexOutOfRangeException. Any further arguments are page codes.
    /// </summary>
    static void Main(string[] args)
    {
        string portalUrl = args[0], bizCode = args[1];
        IPageService pageService = PortalServiceFactory.GetService<IPageService>();
        // Each page code becomes a PageInfo under the given business code: for example, code A1
        // gives name A1, Url A1.htm and description "Page A1".
        List<PageInfo> pages = args.Skip(2).Select(code => new PageInfo { PageCode = code, PageName = new MultilingualField(code), Url = code + ".htm",
            PageDescription = new MultilingualField("Page " + code), BizFullCode = bizCode }).ToList();
        Console.WriteLine("RegisterPage: " + pageService.RegisterPage(portalUrl, pages));
        // Each page the portal lists for the business code is printed with its path name, then
        // saved as a Module with the same id and business code.
        foreach (ModuleMeta page in pageService.GetPagesByBizcode(portalUrl, bizCode))
        {
            Console.WriteLine("  {0} #{1} {2} \"{3}\" enabled={4} path=\"{5}\"", page.ModuleCode, page.ModuleId, page.LinkUrl, page.Description, page.Enabled,
                pageService.GetPagePathName(portalUrl, page.ModuleCode));
            // The platform keeps the portal's modules in its entity store.
            ServiceFactory.GetService<IModuleService>().InsertEntity(new Module { ModuleId = page.ModuleId, BizFullcode = page.BizFullcode });
        }

        // The subscriber is loaded by type name. Because throwOnError is true, a missing type
        // fails here, and the cast fails if the type does not derive from AbstractEventSubscriber.
        AbstractEventSubscriber subscriber = (AbstractEventSubscriber)Activator.CreateInstance(
            Type.GetType("VALRELIO.Portal.Service.Listenner.ModuleAuthSubscriber, VALRELIO.Portal.Service", true));
        List<OptRuleEventQuery> rules = new List<OptRuleEventQuery> { new OptRuleEventQuery { ModuleCode = bizCode, OptFullCode = "Opt.View", ObjectFullCode = "Dept.Sales", ObjectId = 31, ObjectType = 2 } };
        // Fires the register event and then the delete event with the same rule list, printing the
        // stored permissions after each one.
        foreach (string eventName in new[] { "RegAccreditEvent", "DeleteAccreditEvent" })
        {
            // The rule list goes to the subscriber in RuntimeArgs under the key "rules".
            subscriber.DoEvent(new VALRELIOEventArgs { EventName = eventName, RuntimeArgs = new Dictionary<string, object> { { "rules", rules } } });
            Console.WriteLine("After " + eventName + ":");
            foreach (ModuleAuthPermission permission in ServiceFactory.GetService<IModuleAuthPermissionService>().GetEntityList(new Criteria()))
            {
                Console.WriteLine("  permission #{0}: unit {1} ({2}, type {3}) may {4} module #{5}", permission.ID, permission.OrgUnitCode, permission.OrgUnitID,
                    permission.OrgUnitType, permission.FilerKey, permission.TargetID);
            }
        }
    }
}
