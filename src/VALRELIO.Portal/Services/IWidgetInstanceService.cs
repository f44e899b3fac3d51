/*
 * Declares the WidgetInstance entity service interface and its internal implementation, which
 * passes WInstanceId, the name of the widget instance's key property, to the EntityService base
 * constructor.
 */
using VALRELIO.Portal.Entities;
using VALRELIO.Runtime.Biz.Service;

namespace VALRELIO.Portal.Services
{
    /// <summary>
    /// Widget实例服务
    /// </summary>
    public interface IWidgetInstanceService : IEntityService<WidgetInstance>
    {
    }

    class WidgetInstanceServiceImpl : EntityService<WidgetInstance>, IWidgetInstanceService
    {
        public WidgetInstanceServiceImpl()
            : base("WInstanceId")
        {
        }
    }
}
