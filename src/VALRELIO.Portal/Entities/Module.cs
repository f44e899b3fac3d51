/*
 * Entity that pairs a module id with its business full code.
 */
namespace VALRELIO.Portal.Entities
{
    /// <summary>
    /// 门户页面（模块）
    /// </summary>
    public class Module
    {
        public long ModuleId { get; set; }

        public string BizFullcode { get; set; }
    }
}
