/*
 * Entity for a widget placed in a column of a portal home page, with title, order, height, a
 * settings string, and references to its page and column.
 */
namespace VALRELIO.Portal.Entities
{
    /// <summary>
    /// Widget实例，位于门户首页的一列中
    /// </summary>
    public class WidgetInstance
    {
        public long WInstanceId { get; set; }

        public string Title { get; set; }

        public int OrderNo { get; set; }

        public int Height { get; set; }

        public string Settings { get; set; }

        public PortalPage PortalPage { get; set; }

        public Column Column { get; set; }
    }
}
