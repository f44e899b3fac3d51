/*
 * Entity for a column on a portal home page, holding its width, row and column spans, order number
 * and owning PortalPage.
 */
namespace VALRELIO.Portal.Entities
{
    /// <summary>
    /// 门户首页的列
    /// </summary>
    public class Column
    {
        public long Column_Id { get; set; }

        public int Column_width { get; set; }

        public int Rowspan { get; set; }

        public int Colspan { get; set; }

        public int OrderNo { get; set; }

        public PortalPage PortalPageId { get; set; }
    }
}
