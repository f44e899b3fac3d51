/*
 * Deletes queued permission records that already exist in storage, with one service call for each
 * record.
 */
using VALRELIO.Portal.Entities;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Portal.Services;
using VALRELIO.Runtime.Biz.Query;

namespace VALRELIO.Portal.Service.Listenner
{
    class DelModuleAuthEvent:AbstractModuleAuthEvent
    {
        public override void DoEvent()
        {
            IModuleAuthPermissionService moduleauthservice = ServiceFactory.GetService<IModuleAuthPermissionService>();

           

            foreach (ModuleAuthPermission authPermission in _regModuleList)
            {

                // Only records with a positive ID were loaded from storage; the -1 placeholders
                // made by AddRule are skipped.
                if (authPermission.ID > 0)
                {
                    moduleauthservice.DeleteEntity((KeyCriteria<long>)authPermission.ID);
                }

                
            }
        }
    }
}
