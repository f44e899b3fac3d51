/*
 * Declares the Layout entity service interface and its internal implementation, which passes
 * LayoutId, the name of Layout's key property, to the EntityService base constructor.
 */
using VALRELIO.Portal.Entities;
using VALRELIO.Runtime.Biz.Service;

namespace VALRELIO.Portal.Services
{
    /// <summary>
    /// 布局服务
    /// </summary>
    public interface ILayoutService : IEntityService<Layout>
    {
    }

    class LayoutServiceImpl : EntityService<Layout>, ILayoutService
    {
        public LayoutServiceImpl()
            : base("LayoutId")
        {
        }
    }
}
