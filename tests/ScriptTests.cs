/*
 * Checks the SQL that IPageService writes for registering pages, building a menu and copying a
 * frame's portal pages. It searches for exact fragments, spacing included. One test checks that
 * MakeMenu sends its script to the default database. The portal-page test seeds a page, a layout,
 * a column and widgets with fixed ids, so the expected statements can be written out in full.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Portal.Entities;
using VALRELIO.Portal.Services;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Metadata.Model;
using Xunit;

namespace VALRELIO.Portal.Service.Tests
{
    public class ScriptTests
    {
        private readonly IPageService service = PortalServiceFactory.GetService<IPageService>();

        [Fact]
        public void RegisterPageScriptHoldsEachPageWithQuotesDoubled()
        {
            // Single quotes in text are doubled and text goes out as N'...' literals, so O'Neil's
            // becomes O''Neil''s.
            string script = service.GetRegisterPageScript(new List<PageInfo>
            {
                new PageInfo { PageCode = "Hr.Staff", PageName = new MultilingualField("O'Neil's staff"), Url = "Hr/Staff.htm", PageDescription = new MultilingualField("Staff list"), BizFullCode = "Hr" },
                new PageInfo { PageCode = "Hr.Pay", PageName = new MultilingualField("Pay"), Url = "Hr/Pay.htm?m=1", PageDescription = new MultilingualField("Pay slips"), BizFullCode = "Hr.Money" }
            }, 5000, 9000);

            Assert.Contains("UPDATE T_PTL_MODULE  SET F_MODULE_NAME = N'O''Neil''s staff',F_LINK_URL = N'Hr/Staff.htm',F_BIZ_FULLCODE = N'Hr',F_DESCRIPTION = N'Staff list'", script);
            Assert.Contains("VALUES (@MODULE_MAX_ID,@TREE_CATEGORY_ID, N'Hr.Pay',N'Pay',N'Hr/Pay.htm?m=1',1,0,1,0,N'Pay slips',0,N'", script);
            // The first number, 5000, appears in the comparison with @MODULE_MAX_ID.
            Assert.Contains("IF @MODULE_MAX_ID>5000 THEN", script);
            Assert.Contains("UPDATE VALRELIO_SEQUENCE", script);
        }

        [Fact]
        public void MakeMenuScriptTakesTheFirstOrTheGivenFrameAndRenewDeletesItems()
        {
            // Frame 0 takes the first row of t_ptl_frame, and the menu is built only if such a
            // frame exists. Without renew, nothing is deleted.
            string first = service.GetMakeMenuScript(0, false);
            Assert.Contains("select top 1 @frame_id=F_ID from t_ptl_frame;", first);
            Assert.Contains("if(@frame_id is not null) then", first);
            // Items that are no other item's parent are marked as leaves.
            Assert.Contains("set F_IS_LEAF=1 where F_Menu=@menu_id and F_ID not in (select distinct F_PID from T_PTL_MENU_ITEM where F_Menu=@menu_id and F_PID is not null);", first);
            Assert.DoesNotContain("delete from", first);

            // A given frame id is set directly with no lookup, and renew deletes the menu's items.
            string given = service.GetMakeMenuScript(42, true);
            Assert.Contains("set @frame_id=42;", given);
            Assert.DoesNotContain("t_ptl_frame;", given);
            Assert.Contains("delete from T_PTL_MENU_ITEM where F_MENU=@menu_id;", given);
        }

        [Fact]
        public void MakeMenuRunsTheScriptOnTheDefaultDatabase()
        {
            Exception error = Assert.ThrowsAny<Exception>(() => service.MakeMenu(42, true));
            // This is SQLite's parser message, so the script reached the default database, which
            // rejects its declare statement.
            Assert.Contains("near \"declare\": syntax error", error.Message);
        }

        [Fact]
        public void PortalPageScriptHoldsTheFramesPagesLayoutsColumnsAndWidgets()
        {
            PortalPage page = new PortalPage { PageId = 7101, LayoutID = 7201, FrameId = 71 };
            EntityService<PortalPage> pages = new EntityService<PortalPage>("PageId");
            pages.InsertEntity(page);
            pages.InsertEntity(new PortalPage { PageId = 7102, LayoutID = 7201, FrameId = 72 });
            ServiceFactory.GetService<ILayoutService>().InsertEntity(new Layout
            {
                LayoutId = 7201, Title = "Two 'wide'", LayoutType = 3, ColumnCount = 2, OrderNo = 4,
                LayoutColumn = new List<LayoutColumn> { new LayoutColumn { LayoutcolumnId = 7301, ColumnWidth = 60, Rowspan = 1, Colspan = 2, OrderNo = 1 } }
            });
            Column column = new Column { Column_Id = 7401, Column_width = 40, Rowspan = 1, Colspan = 1, OrderNo = 2, PortalPageId = page };
            ServiceFactory.GetService<IColumnService>().InsertEntity(column);
            IWidgetInstanceService widgets = ServiceFactory.GetService<IWidgetInstanceService>();
            widgets.InsertEntity(new WidgetInstance { WInstanceId = 7501, Title = "News", OrderNo = 1, Height = 300, Settings = "{a:'b'}", PortalPage = page, Column = column });
            // This widget sits on the same column but belongs to page 7102 of frame 72, so it must
            // stay out of the script for frame 71.
            widgets.InsertEntity(new WidgetInstance { WInstanceId = 7502, Title = "Elsewhere", PortalPage = new PortalPage { PageId = 7102 }, Column = column });

            string script = service.MakePortalPageScript(71, false);

            Assert.Contains("SET @F_LAYOUT_ID=7201;", script);
            // New ids are the source id plus a @MAX_ variable. The values 3,2,4 are LayoutType,
            // ColumnCount and OrderNo, and the title's quotes are doubled.
            Assert.Contains("VALUES(@F_LAYOUT_ID+@MAX_F_LAYOUT_ID,N'Two ''wide''',3,2,4,0,now(),0);", script);
            Assert.Contains("SET @LayoutColumn_ID=7301;", script);
            // The values 60,1,2,1 are the layout column's width, rowspan, colspan and order,
            // followed by the new layout id.
            Assert.Contains("VALUES(@LayoutColumn_ID+@MAX_LayoutColumn_ID,60,1,2,1,@F_LAYOUT_ID+@MAX_F_LAYOUT_ID);", script);
            Assert.Contains("SET @F_PAGE_ID=7101;", script);
            Assert.Contains("@F_MENU_ITEM_ID,71);", script);
            Assert.Contains("SET @F_COLUMN_ID=7401;", script);
            // The values 40,1,1,2 come from the Column in the same order, tied to the new page id.
            Assert.Contains("VALUES(@MAX_F_COLUMN_ID+@F_COLUMN_ID,40,1,1,2,@F_PAGE_ID+@MAX_F_PAGE_ID);", script);
            Assert.Contains("SET @F_W_INSTANCE_ID=7501;", script);
            Assert.Contains("N'News',1,300,now(),0,N'{a:''b''}',@F_WIDGET_ID", script);
            Assert.DoesNotContain("7102", script);
            Assert.DoesNotContain("Elsewhere", script);
            Assert.DoesNotContain("delete from", script);

            // With renew true, the script also deletes all rows of T_PTL_PORTALPAGE.
            Assert.Contains("delete from T_PTL_PORTALPAGE;", service.MakePortalPageScript(71, true));
        }
    }
}
