/*
 * Saves every queued permission record, inserting the ones that have no stored ID and updating the
 * rest.
 */
using VALRELIO.Portal.Entities;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Portal.Services;

namespace VALRELIO.Portal.Service.Listenner
{
    class RegModuleAuthEvent : AbstractModuleAuthEvent
    {

        public override void DoEvent()
        {
            IModuleAuthPermissionService moduleauthservice = ServiceFactory.GetService <IModuleAuthPermissionService> ();

            foreach (ModuleAuthPermission authPermission in _regModuleList)
            {

                // An ID of zero or below marks a record that AddRule created, such as the -1
                // placeholder; a positive ID came from storage.
                if (authPermission.ID <= 0)
                {
                    moduleauthservice.InsertEntity(authPermission);
                }
                else
                {
                    moduleauthservice.UpdateEntity(authPermission);
                }

            }
        }

    }

    
}
