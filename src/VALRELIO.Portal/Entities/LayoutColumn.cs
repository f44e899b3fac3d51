/*
 * Entity for one column of a layout, holding its width, row and column spans, and order number.
 */
namespace VALRELIO.Portal.Entities
{
    /// <summary>
    /// 布局列
    /// </summary>
    public class LayoutColumn
    {
        public long LayoutcolumnId { get; set; }

        public int ColumnWidth { get; set; }

        public int Rowspan { get; set; }

        public int Colspan { get; set; }

        public int OrderNo { get; set; }
    }
}
