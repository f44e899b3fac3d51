/*
 * Entity for a portal home page that links a layout id to a menu frame id.
 */
namespace VALRELIO.Portal.Entities
{
    /// <summary>
    /// 门户首页，属于一个菜单框架
    /// </summary>
    public class PortalPage
    {
        public long PageId { get; set; }

        public long LayoutID { get; set; }

        public long FrameId { get; set; }
    }
}
