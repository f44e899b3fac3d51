/*
 * Entity for a page layout, holding a title, a layout type, a column count, an order number, a
 * forbidden flag and its list of LayoutColumn entries.
 */
using System.Collections.Generic;

namespace VALRELIO.Portal.Entities
{
    /// <summary>
    /// 布局
    /// </summary>
    public class Layout
    {
        public long LayoutId { get; set; }

        public string Title { get; set; }

        public int LayoutType { get; set; }

        public int ColumnCount { get; set; }

        public int OrderNo { get; set; }

        public bool IsForbidden { get; set; }

        public IList<LayoutColumn> LayoutColumn { get; set; }
    }
}
