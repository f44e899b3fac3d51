/*
 * Declares the Column entity service interface and its internal implementation, which passes
 * Column_Id, the name of Column's key property, to the EntityService base constructor.
 */
using VALRELIO.Portal.Entities;
using VALRELIO.Runtime.Biz.Service;

namespace VALRELIO.Portal.Services
{
    /// <summary>
    /// 门户首页列服务
    /// </summary>
    public interface IColumnService : IEntityService<Column>
    {
    }

    class ColumnServiceImpl : EntityService<Column>, IColumnService
    {
        public ColumnServiceImpl()
            : base("Column_Id")
        {
        }
    }
}
