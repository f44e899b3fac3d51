using VALRELIO.Auth.Biz.Fn.Per.Entities;

namespace VALRELIO.Portal.Service.Listenner
{
    interface IModuleAuthEvent
    {

        void DoEvent();

        void AddRule(OptRuleEventQuery rule);

    }
}
