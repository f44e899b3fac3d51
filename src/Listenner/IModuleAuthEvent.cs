/*
 * Declares an internal interface with AddRule, which accepts an OptRuleEventQuery rule, and a
 * parameterless DoEvent.
 */
using VALRELIO.Auth.Biz.Fn.Per.Entities;
 

namespace VALRELIO.Portal.Service.Listenner
{
    interface IModuleAuthEvent
    {
        void AddRule(OptRuleEventQuery rule);
        void DoEvent();
    }
}
