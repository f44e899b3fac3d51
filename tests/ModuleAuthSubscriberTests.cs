/*
 * Checks how the Portal's accredit-rule subscriber turns rule events into module permissions. Each
 * test raises events the way the event bus does and reads ModuleAuthPermission records back
 * through the permission service. Counts are compared with a count taken before the events,
 * because records left by other tests can match the same filter. A GUID in each module code keeps
 * this test's modules apart from those of other tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Auth.Biz.Fn.Per.Entities;
using VALRELIO.Portal.Entities;
using VALRELIO.Portal.Services;
using VALRELIO.Runtime.Biz.Event;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Runtime.Biz.Service;
using Xunit;

namespace VALRELIO.Portal.Service.Tests
{
    public class ModuleAuthSubscriberTests
    {
        private readonly IModuleAuthPermissionService permissions = ServiceFactory.GetService<IModuleAuthPermissionService>();
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own code of 32 hex
        /// digits.
        /// </summary>
        private readonly string bizCode = "Auth" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Raises the event as the platform's event bus does: the subscriber is created by its type name.
        /// </summary>
        private static void Raise(string eventName, params OptRuleEventQuery[] rules)
        {
            // With throwOnError true, a missing or renamed subscriber type fails with
            // TypeLoadException instead of giving null.
            AbstractEventSubscriber subscriber = (AbstractEventSubscriber)Activator.CreateInstance(
                Type.GetType("VALRELIO.Portal.Service.Listenner.ModuleAuthSubscriber, VALRELIO.Portal.Service", true));
            // The rules go under the key "rules" as a List; raising with no rules passes an empty
            // list.
            subscriber.DoEvent(new VALRELIOEventArgs { EventName = eventName, RuntimeArgs = new Dictionary<string, object> { { "rules", rules.ToList() } } });
        }

        private OptRuleEventQuery Rule(string moduleCode)
        {
            return new OptRuleEventQuery { ModuleCode = moduleCode, OptFullCode = "Opt.View", ObjectFullCode = "Dept.Sales", ObjectId = 31, ObjectType = 2 };
        }

        private List<ModuleAuthPermission> Held()
        {
            Criteria criteria = new Criteria();
            criteria.SetFilter(Filter.Equal("FilerKey", "Opt.View") & Filter.Equal("OrgUnitCode", "Dept.Sales"));
            // Every rule made by Rule matches this filter. The cast needs GetEntityList to return
            // a List<ModuleAuthPermission>, otherwise it throws InvalidCastException.
            return (List<ModuleAuthPermission>)permissions.GetEntityList(criteria);
        }

        [Fact]
        public void AccreditEventsInsertUpdateAndDeleteTheModulesPermissions()
        {
            IModuleService modules = ServiceFactory.GetService<IModuleService>();
            Module module = new Module { BizFullcode = bizCode };
            modules.InsertEntity(module);
            // This module's code only begins with bizCode, so the count of before + 1 below shows
            // that the rule does not reach it.
            modules.InsertEntity(new Module { BizFullcode = bizCode + ".Other" });
            int before = Held().Count;

            Raise("RegAccreditEvent", Rule(bizCode));
            ModuleAuthPermission held = Held().Single(p => p.TargetID == module.ModuleId);
            Assert.True(held.ID > 0);
            // Rule fields map as ObjectFullCode to OrgUnitCode, ObjectId to OrgUnitID, ObjectType
            // to OrgUnitType and OptFullCode to FilerKey.
            Assert.Equal(new object[] { "Dept.Sales", 31L, 2, "Opt.View" }, new object[] { held.OrgUnitCode, held.OrgUnitID, held.OrgUnitType, held.FilerKey });
            Assert.Equal(before + 1, Held().Count);

            // Registering the same rule again must keep the one record and its ID, not add a
            // second.
            Raise("RegAccreditEvent", Rule(bizCode));
            Assert.Equal(before + 1, Held().Count);
            Assert.Equal(held.ID, Held().Single(p => p.TargetID == module.ModuleId).ID);

            Raise("DeleteAccreditEvent", Rule(bizCode));
            Assert.DoesNotContain(Held(), p => p.TargetID == module.ModuleId);
        }

        [Fact]
        public void RulesWithoutModulesAndEmptyRuleListsChangeNothing()
        {
            // A Criteria with no filter counts every permission, so neither call may add one
            // anywhere.
            int before = permissions.GetEntityList(new Criteria()).Count;
            Raise("RegAccreditEvent", Rule(bizCode + ".NoModule"));
            Raise("RegAccreditEvent");
            Assert.Equal(before, permissions.GetEntityList(new Criteria()).Count);
        }
    }
}
