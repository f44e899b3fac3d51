/*
 * Handles authorization events: it reads the rule list from the event's runtime arguments, picks a
 * register or delete handler by event name, passes it every rule and then runs it once.
 */
using System.Collections.Generic;
using VALRELIO.Runtime.Biz.Event;
using VALRELIO.Auth.Biz.Fn.Per.Entities;

namespace VALRELIO.Portal.Service.Listenner
{
    class ModuleAuthSubscriber:AbstractEventSubscriber
    {
        public override void DoEvent(VALRELIOEventArgs args)
        {
            IDictionary<string, object> RuntimeParam = args.RuntimeArgs;
            
            // A missing key makes the indexer throw; a list that is absent in type or empty ends
            // the handler without doing anything.
            List<OptRuleEventQuery> list = RuntimeParam["rules"] as List<OptRuleEventQuery>;
            if(list == null || list.Count==0)
                return;

            IModuleAuthEvent authEvent = null;

            if (args.EventName == "RegAccreditEvent")
            {
                authEvent = new RegModuleAuthEvent();
            
            }

            else if (args.EventName == "DeleteAccreditEvent")
            {
                authEvent = new DelModuleAuthEvent();
            }
            foreach(OptRuleEventQuery rule in list)
            {
                authEvent.AddRule(rule);
            }
            authEvent.DoEvent();
        }
    }
}
