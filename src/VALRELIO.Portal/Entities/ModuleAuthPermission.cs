/*
 * Entity recording that an organisational unit, given by code, id and type, holds a permission
 * named by FilerKey on the target with TargetID.
 */
namespace VALRELIO.Portal.Entities
{
    /// <summary>
    /// 模块授权：组织单元对模块的权限
    /// </summary>
    public class ModuleAuthPermission
    {
        public long ID { get; set; }

        public string OrgUnitCode { get; set; }

        public long OrgUnitID { get; set; }

        public int OrgUnitType { get; set; }

        public long TargetID { get; set; }

        public string FilerKey { get; set; }
    }
}
