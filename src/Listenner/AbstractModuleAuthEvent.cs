/*
 * Collects module permission records from authorization rules and leaves saving or deleting them
 * to subclasses. AddRule copies each rule into a UnitDTO and loads the modules whose business code
 * matches it. For each module it either reloads the stored permissions for that unit and filter
 * key or makes one placeholder with ID -1. It then stamps the unit and module fields onto each
 * record and queues it in _regModuleList. A subclass's DoEvent then acts on the whole queue, after
 * all rules have been added.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Portal.Entities;
using VALRELIO.Portal.Services;
using VALRELIO.Auth.Biz.Fn.Per.Entities;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Runtime.Biz.Service;

namespace VALRELIO.Portal.Service.Listenner
{
    abstract class AbstractModuleAuthEvent:IModuleAuthEvent
    {
        /// <summary>
        /// Shared queue that AddRule fills and DoEvent reads; nothing here clears it, so one
        /// instance handles one batch of rules.
        /// </summary>
        protected List<ModuleAuthPermission> _regModuleList = new List<ModuleAuthPermission>();

        public abstract void DoEvent();

        public void AddRule(OptRuleEventQuery rule)
        {

            UnitDTO unitDTO = OperateRule(rule);

            if (unitDTO != null)
            {
                List<Module> modules = GetModule(unitDTO.BizModuleCode);

               
                if (modules != null)
                {
                    foreach (Module module in modules)
                    {
                        // The query uses only unit fields, so every module in the loop searches
                        // for the same permissions; TargetID is then set to the current module.
                        List<ModuleAuthPermission> in_db_permission_list = GetPermission(unitDTO);

                        // When no stored permission matches, one new record with ID -1 is queued,
                        // which RegModuleAuthEvent inserts and DelModuleAuthEvent skips.
                        if (in_db_permission_list == null || in_db_permission_list.Count == 0)
                        {

                            ModuleAuthPermission new_permission = new ModuleAuthPermission();
                            new_permission.ID = -1;

                            in_db_permission_list = new List<ModuleAuthPermission>();
                            in_db_permission_list.Add(new_permission);
                        }

                        // Example: a rule for unit 7 that matches two modules and has no stored
                        // permission queues two records, both with ID -1, whose TargetID is each
                        // module's ModuleId.
                        foreach (ModuleAuthPermission permission in in_db_permission_list)
                        {
                            permission.OrgUnitCode = unitDTO.UnitCode;
                            permission.OrgUnitID = unitDTO.UnitID;
                            permission.OrgUnitType = unitDTO.UnitType;
                            permission.TargetID = module.ModuleId;
                            permission.FilerKey = unitDTO.FilterKey;
                            _regModuleList.Add(permission);
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Builds a fresh UnitDTO every time and never returns null; ObjectType is cast to int for
        /// UnitType.
        /// </summary>
        protected UnitDTO OperateRule(OptRuleEventQuery rule)
        {
            UnitDTO unitDTO = new UnitDTO();
            unitDTO.BizModuleCode = rule.ModuleCode;
            unitDTO.FilterKey = rule.OptFullCode;
            unitDTO.UnitCode = rule.ObjectFullCode;
            unitDTO.UnitID = rule.ObjectId;

            unitDTO.UnitType = (int)rule.ObjectType;

            return unitDTO;
        }

        protected List<Module> GetModule(string moduleCode)
        {
            IModuleService service = ServiceFactory.GetService<IModuleService>();
            Criteria criteria = new Criteria();

            // The 'as' cast gives null if the service returns another collection type, and AddRule
            // then skips the rule.
            Filter filter = Filter.New("BizFullcode", OperatorType.Equals, moduleCode);
            criteria.SetFilter(filter);
            List<Module> data = service.GetEntityList(criteria) as List<Module>;
            return data;
        }

        protected List<ModuleAuthPermission> GetPermission(UnitDTO unitDTO)
        {
            IModuleAuthPermissionService service = ServiceFactory.GetService<IModuleAuthPermissionService>();

            Criteria criteria = new Criteria();


            // All four conditions must match: unit ID, code, type and filter key.
            Filter filter = Filter.New("OrgUnitID", OperatorType.Equals, unitDTO.UnitID);
            filter &= Filter.New("OrgUnitCode", OperatorType.Equals, unitDTO.UnitCode);
            filter &= Filter.New("OrgUnitType", OperatorType.Equals, unitDTO.UnitType);
            filter &= Filter.New("FilerKey", OperatorType.Equals, unitDTO.FilterKey);

            criteria.SetFilter(filter);
            List<ModuleAuthPermission> data = service.GetEntityList(criteria) as List<ModuleAuthPermission>;
            return data;

        }

    }
}
