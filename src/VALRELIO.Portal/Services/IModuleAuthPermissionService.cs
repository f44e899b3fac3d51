/*
 * Declares the ModuleAuthPermission entity service interface and its internal implementation,
 * which passes ID, the name of the key property, to the EntityService base constructor. Code
 * outside the assembly reaches it only through the interface.
 */
using VALRELIO.Portal.Entities;
using VALRELIO.Runtime.Biz.Service;

namespace VALRELIO.Portal.Services
{
    /// <summary>
    /// 模块授权服务
    /// </summary>
    public interface IModuleAuthPermissionService : IEntityService<ModuleAuthPermission>
    {
    }

    class ModuleAuthPermissionServiceImpl : EntityService<ModuleAuthPermission>, IModuleAuthPermissionService
    {
        public ModuleAuthPermissionServiceImpl()
            : base("ID")
        {
        }
    }
}
