/*
 * Declares the Module entity service interface and its internal implementation, which passes
 * ModuleId, the name of Module's key property, to the EntityService base constructor.
 */
using VALRELIO.Portal.Entities;
using VALRELIO.Runtime.Biz.Service;

namespace VALRELIO.Portal.Services
{
    /// <summary>
    /// 模块服务
    /// </summary>
    public interface IModuleService : IEntityService<Module>
    {
    }

    class ModuleServiceImpl : EntityService<Module>, IModuleService
    {
        public ModuleServiceImpl()
            : base("ModuleId")
        {
        }
    }
}
