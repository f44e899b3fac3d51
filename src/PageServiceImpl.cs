/*
 * Registers, unregisters, queries and toggles portal pages by posting hand-built SOAP envelopes to
 * a module web service, and builds SQL scripts that register modules, generate menu items and
 * recreate portal home pages with their layouts, columns and widget instances. Each web-service
 * method checks its address and input, joins the address with the fixed service path, escapes text
 * for XML, sends the envelope through SoapHttpClient, and reads the first element named after the
 * operation's result. The web-service overloads without an address argument take it from the
 * current HTTP request through GetServiceAddr, so they work only inside a web request. The script
 * builders return text, except MakeMenu, which runs the menu script on the default connection. A
 * module registration script must be framed by the header, which declares the variables and zeroes
 * the insert counter, and the footer, which adds that counter to the sequence row.
 */
using VALRELIO.Portal.Biz.Exceptions;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using VALRELIO.Portal.Entities;
using VALRELIO.Portal.Services;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Portal.Controllers;
using VALRELIO.Runtime.Biz.Query;

namespace VALRELIO.Portal.Service
{
    /// <summary>
    /// Implements IPageService along two separate paths: SOAP calls to the module service found at
    /// ServicePath, and generation of SQL text against the portal module, menu, layout, column and
    /// widget tables.
    /// </summary>
    class PageServiceImpl : IPageService
    {

        #region 内部方法
        /// <summary>
        /// 过滤URL所用的特殊字符，使WebService能成功调用
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        string FilterValidChar(string text)
        {
            // Ampersands must be replaced first; doing it later would turn the "&lt;" produced on
            // the next line into "&amp;lt;". Example: "a<b&c" becomes "a&lt;b&amp;c". The result
            // is placed as element text inside the hand-built envelopes, so markup characters in a
            // code travel as text instead of being read as tags.
            text = text.Replace("&", "&amp;");
            text = text.Replace("<", "&lt;");
            text = text.Replace(">", "&gt;");
            text = text.Replace("'", "&apos;");
            text = text.Replace("\"", "&quot;");
            return text;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        string EscapeSql(string text)
        {
            // Doubling single quotes keeps a value inside the N'...' literals of the generated
            // scripts; "O'Neil" becomes "O''Neil". Null passes through unchanged, and
            // String.Format later renders a null argument as empty text.
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary>
        /// 得到服务器地址
        /// </summary>
        /// <returns></returns>
        string GetServiceAddr()
        {
            // Works only while an HTTP request is being handled; outside one HttpContext.Current
            // is null, the resulting NullReferenceException lands in the catch and is rethrown as
            // a portal business exception.
            try
            {
                string absoluteUri = System.Web.HttpContext.Current.Request.Url.AbsoluteUri;
                string absolutePath = System.Web.HttpContext.Current.Request.Url.AbsolutePath;
                return absoluteUri.Remove(absoluteUri.IndexOf(absolutePath, absoluteUri.IndexOf("://") + 3));
            }
            catch (System.Exception ex)
            {
                throw new VALRELIOPortalBizException("得到请求地址出错，当前请求不是web请求。", ex);
            }
        }

        /// <summary>
        /// Relative path of the module service description, appended to every server address; it
        /// has no leading slash, which combineAddress relies on to produce exactly one separator.
        /// </summary>
        private string ServicePath = "Portal/WebServices/ModuleService.asmx?WSDL";

        /// <summary>
        /// The parameter shadows the field of the same name, and every caller passes the field.
        /// Example: both "srv/" and "srv" yield "srv/Portal/WebServices/ModuleService.asmx?WSDL".
        /// Callers have already rejected a null or empty address.
        /// </summary>
        private string combineAddress(string serviceUrl, string ServicePath)
        {
            if (serviceUrl.EndsWith("/"))
            {
                return serviceUrl + ServicePath;
            }
            else
            {
                return serviceUrl + "/" + ServicePath;
            }
        }
        #endregion

        #region IPageService 成员

        /// <summary>
        /// Asks the service whether a module with the given code exists; the code is entity-escaped
        /// once, here, and then inserted into the envelope as is.
        /// </summary>
        public bool IsExistPage(string serviceUrl, string PageCode)
        {
            PageCode = FilterValidChar(PageCode);
            if (serviceUrl == null || serviceUrl.Length < 1)
            {
                throw new VALRELIOPortalBizException("服务器地址[" + serviceUrl + "]不正确");
            }
            if (PageCode == null || PageCode.Length == 0)
            {
                throw new VALRELIOPortalBizException("页面编码[" + PageCode + "]不能为空");
            }
            try
            {
                string requestUri = combineAddress(serviceUrl, ServicePath);
                // Unlike the other calls, this envelope puts the operation and its argument under
                // a prefixed namespace instead of a default one; {0} receives the escaped code.
                string XmlText = "<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:valrelio='http://modules.example/'><soapenv:Header/><soapenv:Body><valrelio:ExistModule><valrelio:moduleCode>{0}</valrelio:moduleCode></valrelio:ExistModule></soapenv:Body></soapenv:Envelope>";
                XmlText = string.Format(XmlText, PageCode);
                SoapHttpClient client = new SoapHttpClient(requestUri);
                string res = client.RequestResponse(XmlText);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(res);
                // The response is searched for elements with this name anywhere in the document,
                // and only the first match is read.
                XmlNodeList nodes = xmldoc.GetElementsByTagName("ExistModuleResult");
                if (nodes == null || nodes.Count == 0)
                {
                    throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + res);
                }
                // Convert.ToBoolean accepts "true" or "false" in any letter case; any other text
                // throws FormatException, which the catch below wraps.
                return Convert.ToBoolean(nodes[0].InnerText);
            }
            catch (Exception exc)
            {
                // Every failure in the block, including the missing-result exception thrown just
                // above, is rewrapped with this prefix, with the original kept as the inner
                // exception.
                throw new VALRELIOPortalBizException("判断页面是否存在时出错：" + exc.Message, exc);
            }
        }

        /// <summary>
        /// Builds one ModuleMeta XML fragment for a page; RegisterModules concatenates these
        /// fragments into the modules argument of the registration call.
        /// </summary>
        string BuilderparaInfo(PageInfo page)
        {
            // Placeholders: {0} code, {1} name, {2} URL, {3} business full code, {4} description.
            // URL and description sit in CDATA sections and are therefore not entity-escaped; the
            // other three are. ID, type, order, enabled, creator, custom, deleted and category are
            // fixed literals, and the fragment is inserted unescaped so the service reads it as
            // child markup.
            string paraInfo = "<ModuleMeta><ModuleId>0</ModuleId><ModuleCode>{0}</ModuleCode><ModuleName>{1}</ModuleName><LinkUrl><![CDATA[{2}]]></LinkUrl><ModuleType>1</ModuleType><OrderNo>0</OrderNo><Enabled>0</Enabled><CreateUser>0</CreateUser><Description><![CDATA[{4}]]></Description><IsCustom>0</IsCustom><Deleted>0</Deleted><BizFullcode>{3}</BizFullcode><CategoryId>0</CategoryId></ModuleMeta>";
            // Name and description are localized values resolved for the current thread's culture,
            // so the registered text depends on the culture of the calling thread.
            return string.Format(paraInfo, FilterValidChar(page.PageCode), FilterValidChar(page.PageName.GetValue(System.Threading.Thread.CurrentThread.CurrentCulture)), page.Url,
            FilterValidChar(page.BizFullCode), page.PageDescription.GetValue(System.Threading.Thread.CurrentThread.CurrentCulture));
        }

        /// <summary>
        /// 通过web service服务请求，批量注册页面功能
        /// </summary>
        /// <param name="serviceUrl">服务器地址</param>
        /// <param name="Pages">要注册的页面功能列表</param>
        /// <returns>返回true表示成功，返回false表示失败</returns>
        bool RegisterModules(string serviceUrl, IList<PageInfo> Pages, bool isSyncmenu)
        {
            // The address is checked before the page list, and both failures throw before the
            // service is contacted.
            if (serviceUrl == null || serviceUrl.Length < 1)
            {
                throw new VALRELIOPortalBizException("服务器地址[" + serviceUrl + "]不正确。");
            }
            if (Pages == null || Pages.Count == 0)
            {
                throw new VALRELIOPortalBizException("页面信息参数不正确Pages为空。");
            }
            // Built outside the try, so an error here is not wrapped with the registration
            // message; serviceUrl is already known to be non-empty at this point.
            string requestUri = combineAddress(serviceUrl, ServicePath);
            try
            {
                string XmlText = "<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><RegistModuleMenus xmlns='http://modules.example/'><modules>{0}</modules><IsSyncMenu>{1}</IsSyncMenu></RegistModuleMenus></soap:Body></soap:Envelope>";

                string paraInfo = "";
                // One fragment per page, concatenated in list order; an empty list never reaches
                // this loop because of the check above.
                foreach (PageInfo info in Pages)
                {
                    paraInfo += BuilderparaInfo(info);
                }
                // bool.ToString yields "True" or "False"; lowering it gives the "true"/"false"
                // spelling used for XML booleans.
                XmlText = string.Format(XmlText, paraInfo, isSyncmenu.ToString().ToLower());
                SoapHttpClient client = new SoapHttpClient(requestUri);
                string res = client.RequestResponse(XmlText);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(res);
                XmlNodeList nodes = xmldoc.GetElementsByTagName("RegistModuleMenusResult");
                if (nodes == null || nodes.Count == 0)
                {
                    throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + res);
                }
                return Convert.ToBoolean(nodes[0].InnerText);
            }
            catch (Exception exc)
            {
                throw new VALRELIOPortalBizException("注册页面时发生错误：" + exc.Message, exc);
            }
        }

        /// <summary>
        /// Registration with an explicit address and no flag always asks the service to synchronise
        /// menus.
        /// </summary>
        public bool RegisterPage(string serviceUrl, IList<PageInfo> Pages)
        {
            return RegisterModules(serviceUrl, Pages, true);
        }

        /// <summary>
        /// Takes the address from the current HTTP request, so it throws outside a web request; the
        /// flag is passed through unchanged.
        /// </summary>
        public bool RegisterPage(IList<PageInfo> Pages, bool isSyncmenu)
        {
            return RegisterPage(GetServiceAddr(), Pages, isSyncmenu);
        }

        public bool RegisterPage(string serviceUrl, IList<PageInfo> Pages, bool isSyncmenu)
        {
            return RegisterModules(serviceUrl, Pages, isSyncmenu);
        }

        /// <summary>
        /// 通过web service服务请求，批量反注册页面功能
        /// </summary>
        /// <param name="serviceUrl">服务器地址</param>
        /// <param name="PageCodes">要反注册的页面功能列表</param>
        /// <returns>返回true表示成功，返回false表示失败</returns>
        public bool UnRegisterPage(string serviceUrl, string[] PageCodes)
        {
            // Asks the service to delete the modules with the given codes; both checks run before
            // any request is sent.
            if (serviceUrl == null || serviceUrl.Length < 1)
            {
                throw new VALRELIOPortalBizException("服务器地址[" + serviceUrl + "]不正确");
            }
            if (PageCodes == null || PageCodes.Length == 0)
            {
                throw new VALRELIOPortalBizException("页面编码[" + PageCodes + "]不能为空");
            }
            try
            {
                string requestUri = combineAddress(serviceUrl, ServicePath);
                string XmlText = "<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><DeleteModules xmlns='http://modules.example/'><moduleCodes>{0}</moduleCodes></DeleteModules></soap:Body></soap:Envelope>";
                string paraInfo = "";
                // Each code becomes a <string> element of the moduleCodes array; for {"A","B&C"}
                // the argument is "<string>A</string><string>B&amp;C</string>".
                foreach (string info in PageCodes)
                {
                    paraInfo += "<string>" + FilterValidChar(info) + "</string>";
                }
                XmlText = string.Format(XmlText, paraInfo);
                SoapHttpClient client = new SoapHttpClient(requestUri);
                string res = client.RequestResponse(XmlText);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(res);
                XmlNodeList nodes = xmldoc.GetElementsByTagName("DeleteModulesResult");
                if (nodes == null || nodes.Count == 0)
                {
                    throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + res);
                }
                return Convert.ToBoolean(nodes[0].InnerText);
            }
            catch (Exception exc)
            {
                throw new VALRELIOPortalBizException("反注册页面信息时出错：" + exc.Message, exc);
            }
        }

        /// <summary>
        /// 通过生成SQL成批注册页面
        /// </summary>
        /// <param name="Pages"></param>
        /// <param name="minID"></param>
        /// <param name="maxID"></param>
        /// <returns></returns>
        public string GetRegisterPageScript(IList<PageInfo> Pages, int minID, int maxID)
        {
            // Assembles header, one block per page, then footer. The order matters: the header
            // declares the variables and zeroes @MODULE_INSERT_NUM, each block increments it when
            // it inserts a new row, and the footer adds the final count to the sequence row.
            StringBuilder strb = new StringBuilder();
            // The header's {0} receives the current time in the default format and appears only
            // inside a comment line of the script.
            scriptHead = string.Format(scriptHead, DateTime.Now.ToString());
            strb.Append(scriptHead);
            ModuleMeta meta;
            foreach (PageInfo info in Pages)
            {
                // Each page is mapped to a fresh ModuleMeta; unlike the SOAP registration, Enabled
                // is true here and the creation date is the current time.
                meta = new ModuleMeta();
                meta.ModuleId = 0;
                meta.ModuleCode = info.PageCode;
                meta.ModuleName = info.PageName.GetValue(System.Threading.Thread.CurrentThread.CurrentCulture);
                meta.LinkUrl = info.Url;
                meta.ModuleType = 1;
                meta.OrderNo = 0;
                meta.Enabled = true;
                meta.CreateUser = 0;
                meta.Description = info.PageDescription.GetValue(System.Threading.Thread.CurrentThread.CurrentCulture);
                meta.CreateDate = System.DateTime.Now;
                meta.IsCustom = false;
                meta.Deleted = false;
                meta.BizFullcode = info.BizFullCode;
                meta.CategoryId = 0;
                // minID is the floor for new module IDs in each block: with minID 1000 and an
                // existing maximum of 500 the new ID is 500 + 1000 + 1 = 1501, while with a
                // maximum of 1600 it is 1601. A page whose code already exists is updated in place
                // instead and does not count toward the sequence.
                strb.Append(GetFunctionScript(meta, minID, maxID).ToString());
            }
            // The footer reads the sequence value, treating a NULL value as 0, and raises it by
            // the number of modules this script inserted.
            scriptEnd = string.Format(scriptEnd, DateTime.Now.ToString());
            strb.Append(scriptEnd);
            return strb.ToString();
        }

        /// <summary>
        /// Generates a script that fills one frame's menu from the module tree (as category items)
        /// and from the module table (as page items), and marks childless categories as leaves.
        /// </summary>
        public string GetMakeMenuScript(long frameId, bool renew)
        {
            #region build script

            StringBuilder script = new StringBuilder();
            script.AppendLine("declare @max_menu_item_id NUMBER(19,0),");
            script.AppendLine("@menu_id NUMBER(19,0),");
            script.AppendLine("@frame_id NUMBER(19,0),");
            script.AppendLine("@item_count NUMBER(19,0),");
            script.AppendLine("@max_menu_item_id_for_category NUMBER(19,0);");
            // A frameId of 0 means no specific frame: the script takes whichever frame row the
            // database returns first. If none is found @frame_id stays null and the outer IF skips
            // everything.
            if (frameId == 0)
            {
                script.AppendLine("select top 1 @frame_id=F_ID from t_ptl_frame;");
            }
            else
            {
                script.AppendLine("set @frame_id=" + frameId + ";");
            }
            script.AppendLine("if(@frame_id is not null) then");
            // New items take IDs offset by the current maximum so the tree's own IDs can be reused
            // without collisions; example: maximum 40 and tree node 3 give item 43. The pre-insert
            // maximum is saved for category parents because the variable is overwritten before
            // page items are inserted.
            script.AppendLine("    select @max_menu_item_id=isnull(MAX(F_ID),0) from T_PTL_MENU_ITEM;");
            script.AppendLine("    set @max_menu_item_id_for_category=@max_menu_item_id;");
            script.AppendLine("    select @menu_id=F_MENU from T_PTL_FRAME where F_ID=@frame_id;");
            script.AppendLine("");

            // With renew the frame's existing items are deleted first, which makes the count below
            // zero and forces regeneration; without it an existing menu is left untouched.
            if (renew)
            {
                script.AppendLine("    delete from T_PTL_MENU_ITEM where F_MENU=@menu_id;");
            }

            script.AppendLine("    --如果已有菜单项数据，就不再重新生成");
            script.AppendLine("    select @item_count=count(*) from T_PTL_MENU_ITEM where F_MENU=@menu_id;");

            script.AppendLine("    if(@item_count=0) then");

            script.AppendLine("        --根据模块树生成菜单目录");
            script.AppendLine("        insert into T_PTL_MENU_ITEM(F_ID,F_PID,F_CODE,F_FULL_CODE,F_NAME,F_IS_LEAF,F_ISCATEGORY,F_LEVEL,F_MENU)");
            // Level-1 nodes get parent 0, deeper nodes their tree parent shifted by the same
            // offset. Codes get the suffix "$" plus the menu ID, and every dot in a full code gets
            // it too; for menu 7, "a.b" becomes "a$7.b$7". Business-component nodes are excluded.
            script.AppendLine("        select @max_menu_item_id + F_ID,");
            script.AppendLine("            case when F_Level>1 then @max_menu_item_id+F_PID else 0 end,");
            script.AppendLine("            F_CODE+'$' + to_char(@menu_id),");
            script.AppendLine("            replace(F_FULL_CODE,'.','$' + to_char(@menu_id) + '.') + '$' + to_char(@menu_id),");
            script.AppendLine("            F_NAME,0,1,F_LEVEL,@menu_id ");
            script.AppendLine("            from T_MODULE_TREE");
            script.AppendLine("            where F_IS_BIZ_COMPONENT is null or F_IS_BIZ_COMPONENT=0;");
            script.AppendLine("        select * from T_MODULE_TREE");
            script.AppendLine("            where F_IS_BIZ_COMPONENT is null or F_IS_BIZ_COMPONENT=0;");
            script.AppendLine("        --根据页面生成菜单项：启用的页面");
            // The maximum is read again after the categories are inserted, so page items are
            // numbered above them by their module ID.
            script.AppendLine("        select @max_menu_item_id=isnull(MAX(F_ID),0) from T_PTL_MENU_ITEM;");
            script.AppendLine("");
            script.AppendLine("        insert into T_PTL_MENU_ITEM(F_ID,F_PID,F_CODE,F_FULL_CODE,F_NAME,F_IS_LEAF,F_ISCATEGORY,F_LEVEL,F_MODULE,F_MENU)");
            script.AppendLine("        select @max_menu_item_id+F_Module_ID,");
            // A page item is placed at the tree node whose full code equals the module's business
            // full code: it takes that node's parent, shifted by the saved category offset, and
            // that node's level; its full code is the parent's suffixed full code plus "." and the
            // item ID. Only enabled, non-deleted modules are added.
            script.AppendLine("            (select @max_menu_item_id_for_category+F_PID from T_MODULE_TREE where F_FULL_CODE = T_PTL_MODULE.F_BIZ_FULLCODE),");
            script.AppendLine("            to_char(@max_menu_item_id+F_Module_ID),");
            script.AppendLine("            (select replace(F_FULL_CODE,'.','$' + to_char(@menu_id) + '.') + '$' + to_char(@menu_id) from T_MODULE_TREE where F_ID in (select F_PID from T_MODULE_TREE where F_FULL_CODE = T_PTL_MODULE.F_BIZ_FULLCODE)) + '.' + to_char(@max_menu_item_id+F_Module_ID),");
            script.AppendLine("            F_MODULE_NAME,1,0,");
            script.AppendLine("            (select F_LEVEL from T_MODULE_TREE where F_FULL_CODE = T_PTL_MODULE.F_BIZ_FULLCODE),");
            script.AppendLine("            F_Module_ID,@menu_id");
            script.AppendLine("            from T_PTL_MODULE");
            script.AppendLine("            where (F_DELETED is null or F_DELETED = 0) and F_ENABLED=1;");
            script.AppendLine("");
            script.AppendLine("        --没有菜单项的菜单目录F_IS_LEAF值设置为1");
            // Categories that ended up with no child item in this menu are flagged as leaves.
            script.AppendLine("        update T_PTL_MENU_ITEM set F_IS_LEAF=1 where F_Menu=@menu_id and F_ID not in (select distinct F_PID from T_PTL_MENU_ITEM where F_Menu=@menu_id and F_PID is not null);");
            script.AppendLine("    end;");
            script.AppendLine("end;");

            #endregion

            return script.ToString();
        }

        public void MakeMenu(long frameId, bool renew)
        {
            // Runs the generated menu script on the connection named "default"; the script itself
            // decides between regenerating and leaving the menu as is.
            VALRELIO.Runtime.DataService.GSqlDataAccess.ExecuteNonQuery("default", GetMakeMenuScript(frameId, renew));
        }

        /// <summary>
        /// 通过生成sql脚本注册Portal首页页面，布局，Widget实例公用方法
        /// </summary>
        /// <param name="frameId">菜单框架ID</param>
        /// <param name="isDel">是否清除数据</param>
        /// <returns></returns>
        public string MakePortalPageScript(long frameId, bool isDel)
        {
            // Builds a script that recreates the frame's portal pages, their layouts, layout
            // columns, columns and widget instances from the data currently loaded by the
            // application.
            StringBuilder strb = new StringBuilder();
            strb.AppendLine("");
            strb.AppendLine("");
            strb.AppendLine("####################################################################################");
            strb.AppendLine("--******************************* 生成门户首页数据 ***********************");
            strb.AppendLine("--声明变量");
            strb.AppendLine("DECLARE @F_PAGE_COUNT NUMBER(19,0),");
            strb.AppendLine("@F_MENU_ITEM_ID  NUMBER(19,0),");
            strb.AppendLine("@F_MENU_ITEM_COUNT NUMBER(19,0),");
            strb.AppendLine("@MAX_F_PAGE_ID NUMBER(19,0),");
            strb.AppendLine("@F_PAGE_ID NUMBER(19,0),");
            strb.AppendLine("@MAX_F_LAYOUT_ID NUMBER(19,0),");
            strb.AppendLine("@MAX_LayoutColumn_ID NUMBER(19,0),");
            strb.AppendLine("@LayoutColumn_ID NUMBER(19,0),");
            strb.AppendLine("@F_LAYOUT_ID NUMBER(19,0),");
            strb.AppendLine("@F_LAYOUT_COUNT NUMBER(19,0),");
            strb.AppendLine("@F_DEPT_ID NUMBER(19,0),");
            strb.AppendLine("@MAX_F_COLUMN_ID NUMBER(19,0),");
            strb.AppendLine("@F_COLUMN_ID NUMBER(19,0),");
            strb.AppendLine("@F_WIDGET_ID NUMBER(19,0),");
            strb.AppendLine("@MAX_F_W_INSTANCE_ID NUMBER(19,0),");
            strb.AppendLine("@F_W_INSTANCE_ID NUMBER(19,0);");

            // Children are deleted before their parents: widget instances, then columns, then
            // portal pages. Layouts are kept.
            if (isDel)
            {
                strb.AppendLine("delete from T_PTL_WIDGET_INSTANCE;");
                strb.AppendLine("delete from T_PTL_COLUMN;");
                strb.AppendLine("delete from T_PTL_PORTALPAGE;");
            }

            strb.AppendLine("     --获取MENU_ITEM_ID ");

            // The default portal page must appear as a level-1 item in the frame's menu; the IF
            // opened here is closed by the final END, so every insert below runs only when such an
            // item exists. If several exist, the one with the lowest order number is used.
            strb.AppendLine(" SELECT  @F_MENU_ITEM_COUNT = COUNT(1) from T_PTL_MENU_ITEM where F_MODULE in(select F_module_id from  T_PTL_MODULE where F_MODULE_CODE = N'VALRELIO.Portal.PortalPageManage$VALRELIO.Portal.PortalPageManage.DefaultPage') and F_Level=1  AND F_MENU in (SELECT F_menu FROM T_PTL_FRAME where F_ID =  " + frameId + "); ");
            strb.AppendLine(" IF ( @F_MENU_ITEM_COUNT >0) THEN");
            strb.AppendLine("     SELECT top 1 @F_MENU_ITEM_ID =  f_ID from  T_PTL_MENU_ITEM where F_MODULE in(select F_module_id from  T_PTL_MODULE where F_MODULE_CODE = N'VALRELIO.Portal.PortalPageManage$VALRELIO.Portal.PortalPageManage.DefaultPage') and F_Level=1 AND  F_MENU in (SELECT F_menu FROM T_PTL_FRAME where F_ID = " + frameId + " ) order by F_order_NO; ");

            // Pages, layouts, columns and widget instances are read now through the controller and
            // services, and their IDs are written into the script as literals.
            PortalPageController controller = new PortalPageController();
            IList<PortalPage> pages = controller.GetPortalPages(frameId);
            if (pages != null)
            {
                ILayoutService layoutService = ServiceFactory.GetService<ILayoutService>();
                IWidgetInstanceService widgetInstanceService = ServiceFactory.GetService<IWidgetInstanceService>();
                IColumnService columnService = ServiceFactory.GetService<IColumnService>();
                foreach (PortalPage page in pages)
                {
                    // Columns are fetched before the layout is checked; a page whose layout is not
                    // found produces no script at all.
                    Criteria criteria = new Criteria();
                    criteria.SetFilter(Filter.Equal("PortalPageId.PageId", page.PageId));
                    IList<Column> columns = columnService.GetEntityList(criteria);
                    Layout lo = layoutService.GetEntity(page.LayoutID);
                    if (lo != null)
                    {
                        strb.AppendLine("     SET @F_LAYOUT_ID=" + lo.LayoutId + ";");
                        //布局信息
                        strb.AppendLine("     SELECT @F_LAYOUT_COUNT=count(1) from T_PTL_LAYOUT WHERE F_LAYOUT_ID=@F_LAYOUT_ID;");
                        // The layout is inserted only if no row has its original ID. Inserted rows
                        // get ID plus current maximum, so layout 3 with maximum 10 becomes 13;
                        // when the row already exists @MAX_F_LAYOUT_ID is set to 0, so later
                        // references to @F_LAYOUT_ID+@MAX_F_LAYOUT_ID point at the existing row 3.
                        strb.AppendLine("     IF ( @F_LAYOUT_COUNT = 0) THEN");
                        strb.AppendLine("         --插入布局信息表 ");
                        strb.AppendLine("         SELECT @MAX_F_LAYOUT_ID=isnull(MAX(F_LAYOUT_ID),0) from T_PTL_LAYOUT;");
                        strb.AppendLine("         INSERT INTO T_PTL_LAYOUT (F_LAYOUT_ID,F_TITLE,F_LAYOUT_TYPE,F_COLUMN_COUNT,F_ORDER,F_IS_FORBIDDEN,F_CREATE_DATE,F_CREATE_USER)");
                        strb.AppendLine("         VALUES(@F_LAYOUT_ID+@MAX_F_LAYOUT_ID,N'" + EscapeSql(lo.Title) + "'," + lo.LayoutType + "," + lo.ColumnCount + "," + lo.OrderNo + "," + (lo.IsForbidden ? 1 : 0) + ",now(),0);");
                        strb.AppendLine("         --插入布局信息列 ");
                        strb.AppendLine("         SELECT @MAX_LayoutColumn_ID =isnull(MAX(F_LAYOUTCOLUMN_ID),0) from T_PTL_LAYOUT_COLUMN;");
                        foreach (LayoutColumn lc in lo.LayoutColumn)
                        {
                            strb.AppendLine("     SET @LayoutColumn_ID=" + lc.LayoutcolumnId + ";");
                            strb.AppendLine("     INSERT INTO T_PTL_LAYOUT_COLUMN (F_LAYOUTCOLUMN_ID,F_COLUMN_WIDTH,F_ROWSPAN,F_COLSPAN,F_ORDER,F_LAYOUT_ID)");
                            // Layout columns follow the same offset rule and reference the new
                            // layout ID; their maximum is read once per layout, so all its columns
                            // share one base.
                            strb.AppendLine("     VALUES(@LayoutColumn_ID+@MAX_LayoutColumn_ID," + lc.ColumnWidth + "," + lc.Rowspan + "," + lc.Colspan + "," + lc.OrderNo + ",@F_LAYOUT_ID+@MAX_F_LAYOUT_ID);");
                        }
                        strb.AppendLine("     ELSE");
                        strb.AppendLine("     SET @MAX_F_LAYOUT_ID=0;");
                        strb.AppendLine("     END;");

                        //门户页面信息
                        strb.AppendLine("         -- 插入门户首页");
                        strb.AppendLine("         SET @F_PAGE_ID=" + page.PageId + ";");
                        // The page maximum is re-read for every page, so a page inserted earlier
                        // in the same script raises the base for the next one.
                        strb.AppendLine("         SELECT @MAX_F_PAGE_ID=isnull(MAX(F_PAGE_ID),0) from T_PTL_PORTALPAGE;");
                        strb.AppendLine("         INSERT INTO T_PTL_PORTALPAGE(F_PAGE_ID,F_CREATE_DATE,F_CREATE_USER,F_LAYOUT_ID,F_MENU_ITEM_ID,F_FRAME_ID)");
                        strb.AppendLine("         VALUES(@F_PAGE_ID+@MAX_F_PAGE_ID,now(),0,@F_LAYOUT_ID+@MAX_F_LAYOUT_ID,@F_MENU_ITEM_ID," + frameId + ");");

                        strb.AppendLine("     -- 插入列数据");
                        // Both maxima are read once per page before its columns, so every column
                        // and widget instance of the page is offset by the same base, and
                        // instances reference their column as @MAX_F_COLUMN_ID+@F_COLUMN_ID; base
                        // 20 and column 2 give 22 in both places.
                        strb.AppendLine("         SELECT @MAX_F_COLUMN_ID =isnull(MAX(F_COLUMN__ID),0) from T_PTL_COLUMN;");
                        strb.AppendLine("         SELECT @MAX_F_W_INSTANCE_ID =isnull(MAX(F_W_INSTANCE_ID),0) from T_PTL_WIDGET_INSTANCE;");
                        foreach (Column c in columns)
                        {
                            strb.AppendLine("         SET @F_COLUMN_ID=" + c.Column_Id + ";");
                            strb.AppendLine("         INSERT INTO T_PTL_COLUMN (F_COLUMN__ID,F_COLUMN_WIDTH,F_ROWSPAN,F_COLSPAN,F_ORDER,F_PORTALPAGE_ID)");
                            strb.AppendLine("         VALUES(@MAX_F_COLUMN_ID+@F_COLUMN_ID," + c.Column_width + "," + c.Rowspan + "," + c.Colspan + "," + c.OrderNo + ",@F_PAGE_ID+@MAX_F_PAGE_ID);");
                            strb.AppendLine("         -- 插入widget实例");
                            Criteria c1 = new Criteria();
                            // Instances are selected by both page and column, so each is emitted
                            // under the column it belongs to.
                            c1.SetFilter(Filter.Equal("PortalPage.PageId", page.PageId) & Filter.Equal("Column.Column_Id", c.Column_Id));
                            IList<WidgetInstance> widgetInstances = widgetInstanceService.GetEntityList(c1);
                            foreach (WidgetInstance wi in widgetInstances)
                            {
                                //寻找widget
                                strb.AppendLine("         -- 寻找widget");
                                // Widgets are matched by title, not ID; the first widget with that
                                // title is used, and an instance with no matching widget is
                                // skipped. Instances are written with F_INHERIT 0 and their stored
                                // settings text.
                                strb.AppendLine("     IF EXISTS (SELECT * FROM T_PTL_WIDGET  WHERE F_TITle = N'" + EscapeSql(wi.Title) + "') THEN");
                                strb.AppendLine("             SELECT TOP 1 @F_WIDGET_ID = F_WIDGET_ID FROM  T_PTL_WIDGET where F_TITle = N'" + EscapeSql(wi.Title) + "';");
                                strb.AppendLine("             SET @F_W_INSTANCE_ID=" + wi.WInstanceId + ";");
                                strb.AppendLine("             INSERT INTO T_PTL_WIDGET_INSTANCE (F_W_INSTANCE_ID,F_TITLE,F_ORDER,F_HEIGHT,F_CREATEDATE,F_INHERIT,F_SETTINGS,F_WIDGET_ID,F_COLUMN,F_PORTAL_PAGE)");
                                strb.AppendLine("             VALUES(@MAX_F_W_INSTANCE_ID+@F_W_INSTANCE_ID,N'" + EscapeSql(wi.Title) + "'," + wi.OrderNo + "," + wi.Height + ",now(),0,N'" + EscapeSql(wi.Settings) + "',@F_WIDGET_ID,@MAX_F_COLUMN_ID+@F_COLUMN_ID,@F_PAGE_ID+@MAX_F_PAGE_ID);");
                                strb.AppendLine("     END;");
                            }
                        }
                    }
                }
            }
            // Closes the IF opened after the menu-item count, ending the whole conditional body.
            strb.AppendLine(" END;");
            return strb.ToString();
        }

        /// <summary>
        /// 生成单个页面的注册脚本
        /// </summary>
        /// <param name="info">页面信息</param>
        /// <param name="minID"></param>
        /// <param name="maxID"></param>
        /// <returns></returns>
        private StringBuilder GetFunctionScript(ModuleMeta info, int minID, int maxID)
        {
            StringBuilder strb = new StringBuilder();
            // Resetting both variables keeps a module ID or category from a previous block from
            // carrying into this one.
            strb.Append("\n SET @MODULE_MAX_ID=null;SET @TREE_CATEGORY_ID=null; \n");
            string sql = "";
            if (info != null)
            {
                // Arguments fill placeholders {0} to {13} in order: text fields are quote-escaped,
                // booleans become 1 or 0, {9} is the creation date in the default format, {12} the
                // current time shown only in a comment line, and {13} the minimum ID. A null
                // ModuleMeta yields only the reset line.
                sql = string.Format(ModuleSqlStr, EscapeSql(info.ModuleCode), EscapeSql(info.ModuleName), EscapeSql(info.LinkUrl), info.ModuleType,
                    info.OrderNo, info.Enabled ? 1 : 0, info.Deleted ? 1 : 0, EscapeSql(info.Description), info.IsCustom ? 1 : 0, info.CreateDate,
                    info.CreateUser, EscapeSql(info.BizFullcode), DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"), minID);
                strb.Append(sql);
            }
            return strb;
        }

        /// <summary>
        /// 注册页面的脚本
        /// </summary>
        private string scriptHead = @"/****** 注册门户页面页面生成脚本    Script Date: {0} ******/
/****** 此脚本仅支持SEQUENCE表和T_PTL_MODULE表在同一数据库中, 如果不在同一数据库中, 请自行修改脚本 ******/
/****** 此脚本不支持事务, 如有需要, 请自行开启事务 ******/
--声明门户页面主键ID 
DECLARE @MODULE_MAX_ID NUMBER(19,0),
--新增页面数量
@MODULE_INSERT_NUM NUMBER(19),
--当前Sequence的值
@MODULE_CURRENT_VALUE NUMBER(19,0),
@TREE_CATEGORY_ID  NUMBER(19,0);
SET @MODULE_INSERT_NUM = 0;
";

        /// <summary>
        /// 注册页面的脚本
        /// </summary>
        private string scriptEnd = @" /****** Object:  Table [dbo].[VALRELIO_SEQUENCE]    Script Date: {0} ******/ 
SELECT @MODULE_CURRENT_VALUE = ISNULL(VALUE, 0) FROM VALRELIO_SEQUENCE WHERE NAME = 'VALRELIO.Portal.T_PTL_MODULE';
UPDATE VALRELIO_SEQUENCE SET VALUE = @MODULE_CURRENT_VALUE + @MODULE_INSERT_NUM WHERE NAME = 'VALRELIO.Portal.T_PTL_MODULE';";


        /// <summary>
        /// 注册页面的脚本
        /// </summary>
        private string ModuleSqlStr = @"--------------------生成门户页面注册脚本------------------------------
--/****** Object:  Table [dbo].[T_PTL_MODULE]    Script Date:{12} ******/
IF EXISTS (SELECT * FROM T_PTL_MODULE  WHERE F_MODULE_CODE = '{0}') THEN
    SELECT @MODULE_MAX_ID = F_MODULE_ID  FROM T_PTL_MODULE  WHERE F_MODULE_CODE = '{0}';
    UPDATE T_PTL_MODULE  SET F_MODULE_NAME = N'{1}',F_LINK_URL = N'{2}',F_BIZ_FULLCODE = N'{11}',F_DESCRIPTION = N'{7}' WHERE F_MODULE_ID = @MODULE_MAX_ID;
ELSE
    SELECT @MODULE_MAX_ID=ISNULL(MAX(F_MODULE_ID), 0) FROM T_PTL_MODULE;
    IF @MODULE_MAX_ID>{13} THEN
        SET @MODULE_MAX_ID = @MODULE_MAX_ID + 1;
    ELSE
        SET @MODULE_MAX_ID = @MODULE_MAX_ID +{13}+ 1;
    END;
    SELECT @TREE_CATEGORY_ID = F_ID  FROM T_MODULE_TREE WHERE F_FULL_CODE=N'{11}'; 
    INSERT INTO T_PTL_MODULE(F_MODULE_ID,F_CATEGORY_ID,F_MODULE_CODE,F_MODULE_NAME,F_LINK_URL,F_MODULE_TYPE,F_ORDER_NO,F_ENABLED,F_DELETED,F_DESCRIPTION ,F_IS_CUSTOM ,F_CREATE_DATE,F_CREATE_USER_ID,F_BIZ_FULLCODE) 
    VALUES (@MODULE_MAX_ID,@TREE_CATEGORY_ID, N'{0}',N'{1}',N'{2}',{3},{4},{5},{6},N'{7}',{8},N'{9}',{10},N'{11}'); 
    SET @MODULE_INSERT_NUM = @MODULE_INSERT_NUM+1;
END;";


        #region 桥接方法


        /// <summary>
        /// 取得页面的路径名称，格式为：关于 &gt;= 个人信息
        /// </summary>
        /// <param name="serviceUrl"></param>
        /// <param name="PageCode"></param>
        /// <returns></returns>
        public string GetPagePathName(string serviceUrl, string PageCode)
        {
            // Both checks run before the request; the code is escaped in the String.Format call
            // below, and the result text is returned as received.
            if (serviceUrl == null || serviceUrl.Length < 1)
            {
                throw new VALRELIOPortalBizException("服务器地址[" + serviceUrl + "]不正确");
            }
            if (PageCode == null || PageCode.Length == 0)
            {
                throw new VALRELIOPortalBizException("页面编码[" + PageCode + "]不能为空");
            }
            try
            {
                string requestUri = combineAddress(serviceUrl, ServicePath);
                string XmlText = "<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><GetPagePathName xmlns='http://modules.example/'><PageCode>{0}</PageCode></GetPagePathName></soap:Body></soap:Envelope>";
                XmlText = string.Format(XmlText, FilterValidChar(PageCode));
                SoapHttpClient client = new SoapHttpClient(requestUri);
                string res = client.RequestResponse(XmlText);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(res);
                XmlNodeList nodes = xmldoc.GetElementsByTagName("GetPagePathNameResult");
                if (nodes == null || nodes.Count == 0)
                {
                    throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + res);
                }
                return nodes[0].InnerText;
            }
            catch (Exception exc)
            {
                throw new VALRELIOPortalBizException("获取页面路径名称出错：" + exc.Message, exc);
            }
        }

        /// <summary>
        /// Takes the address from the current HTTP request, so it throws outside a web request.
        /// </summary>
        public string GetPagePathName(string PageCode)
        {
            return GetPagePathName(GetServiceAddr(), PageCode);
        }

        /// <summary>
        /// Same as the two-argument form, with the address from the current request.
        /// </summary>
        public bool IsExistPage(string PageCode)
        {
            return IsExistPage(GetServiceAddr(), PageCode);
        }

        /// <summary>
        /// Goes through the two-argument overload, so menus are synchronised.
        /// </summary>
        public bool RegisterPage(IList<PageInfo> Pages)
        {
            return RegisterPage(GetServiceAddr(), Pages);
        }

        /// <summary>
        /// Same as the two-argument form, with the address from the current request.
        /// </summary>
        public bool UnRegisterPage(string[] PageCode)
        {
            return UnRegisterPage(GetServiceAddr(), PageCode);
        }

        /// <summary>
        /// Same as the three-argument form, with the address from the current request.
        /// </summary>
        public bool ChangePagestatus(string[] PageCode, EnumPagestus status)
        {
            return ChangePagestatus(GetServiceAddr(), PageCode, status);
        }

        /// <summary>
        /// 页面状态改变
        /// </summary>
        /// <param name="serviceUrl">服务器地址</param>
        /// <param name="PageCode">页面编码列表</param>
        /// <param name="status">页面状态</param>
        /// <returns>true为成功。</returns>
        public bool ChangePagestatus(string serviceUrl, string[] PageCode, EnumPagestus status)
        {
            // Both checks run before any request; every code in the array receives the same new
            // status.
            if (serviceUrl == null || serviceUrl.Length < 1)
            {
                throw new VALRELIOPortalBizException("服务器地址[" + serviceUrl + "]不正确");
            }
            if (PageCode == null || PageCode.Length == 0)
            {
                throw new VALRELIOPortalBizException("页面编码[" + PageCode + "]不能为空");
            }
            try
            {
                string requestUri = combineAddress(serviceUrl, ServicePath);
                string XmlText = "<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><ChangeModules xmlns='http://modules.example/'><moduleCodes>{0}</moduleCodes><isEnable>{1}</isEnable></ChangeModules></soap:Body></soap:Envelope>";
                string paraInfo = "";
                foreach (string info in PageCode)
                {
                    paraInfo += "<string>" + FilterValidChar(info) + "</string>";
                }
                // Only the enum's default value maps to "false"; every other status sends "true"
                // as isEnable.
                string para = status == default(EnumPagestus) ? "false" : "true";
                XmlText = string.Format(XmlText, paraInfo, para);
                SoapHttpClient client = new SoapHttpClient(requestUri);
                string res = client.RequestResponse(XmlText);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(res);
                XmlNodeList nodes = xmldoc.GetElementsByTagName("ChangeModulesResult");
                if (nodes == null || nodes.Count == 0)
                {
                    throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + res);
                }
                // The service's boolean answer is returned; a missing result element or
                // non-boolean text ends in the wrapping catch.
                return Convert.ToBoolean(nodes[0].InnerText);
            }
            catch (Exception exc)
            {
                throw new VALRELIOPortalBizException("改变页面状态出错：" + exc.Message, exc);
            }
        }

        public string GetPageByCode(string moduleCode)
        {
            return GetPageByCode(GetServiceAddr(), moduleCode);
        }

        public string GetPageByCode(string serviceUrl, string moduleCode)
        {
            if (serviceUrl == null || serviceUrl.Length < 1)
            {
                throw new VALRELIOPortalBizException("服务器地址[" + serviceUrl + "]不正确");
            }
            // Only the empty string is rejected here; the code is escaped when it is inserted into
            // the envelope.
            if (moduleCode == "")
            {
                throw new VALRELIOPortalBizException("页面编码[" + moduleCode + "]不正确");
            }
            try
            {
                string requestUri = combineAddress(serviceUrl, ServicePath);
                string XmlText = "<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><GetModuleByCode  xmlns='http://modules.example/'><moduleCode>{0}</moduleCode></GetModuleByCode></soap:Body></soap:Envelope>";
                XmlText = string.Format(XmlText, FilterValidChar(moduleCode));
                SoapHttpClient client = new SoapHttpClient(requestUri);
                string res = client.RequestResponse(XmlText);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(res);
                XmlNodeList nodes = xmldoc.GetElementsByTagName("GetModuleByCodeResult");
                if (nodes == null || nodes.Count == 0)
                {
                    throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + res);
                }
                // The result element's text is returned as received, without parsing.
                return nodes[0].InnerText;
            }
            catch (Exception exc)
            {
                // This wrapper keeps only the message of the original exception, not the exception
                // itself.
                throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + exc.Message);
            }
        }

        public string GetPagesByFullcode(string fullcode)
        {
            return GetPagesByFullcode(GetServiceAddr(), fullcode);
        }

        public string GetPagesByFullcode(string serviceUrl, string fullcode)
        {
            if (serviceUrl == null || serviceUrl.Length < 1)
            {
                throw new VALRELIOPortalBizException("服务器地址[" + serviceUrl + "]不正确");
            }
            // Only the empty string is rejected here.
            if (fullcode == "")
            {
                throw new VALRELIOPortalBizException("业务组件编码[" + fullcode + "]不能为空");
            }
            try
            {
                string requestUri = combineAddress(serviceUrl, ServicePath);
                // Calls the GetScriptPagesByBizcode operation and returns its result text
                // unparsed.
                string XmlText = "<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><GetScriptPagesByBizcode xmlns='http://modules.example/'><fullcode>{0}</fullcode></GetScriptPagesByBizcode></soap:Body></soap:Envelope>";
                XmlText = string.Format(XmlText, FilterValidChar(fullcode));
                SoapHttpClient client = new SoapHttpClient(requestUri);
                string res = client.RequestResponse(XmlText);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(res);
                XmlNodeList nodes = xmldoc.GetElementsByTagName("GetScriptPagesByBizcodeResult");
                if (nodes == null || nodes.Count == 0)
                {
                    throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + res);
                }
                return nodes[0].InnerText;
            }
            catch (Exception exc)
            {
                throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + exc.Message);
            }
        }

        /// <summary>
        /// Asks the service for the modules under a business full code and converts each returned
        /// item into a ModuleMeta.
        /// </summary>
        public IList<ModuleMeta> GetPagesByBizcode(string serviceUrl, string fullcode)
        {
            IList<ModuleMeta> list = new List<ModuleMeta>();
            if (serviceUrl == null || serviceUrl.Length < 1)
            {
                throw new VALRELIOPortalBizException("服务器地址[" + serviceUrl + "]不正确");
            }
            if (fullcode == "")
            {
                throw new VALRELIOPortalBizException("业务组件编码[" + fullcode + "]不能为空");
            }
            try
            {
                string requestUri = combineAddress(serviceUrl, ServicePath);
                string XmlText = "<soap:Envelope xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema' xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body><GetPagesByBizcode xmlns='http://modules.example/'><fullcode>{0}</fullcode></GetPagesByBizcode></soap:Body></soap:Envelope>";
                XmlText = string.Format(XmlText, FilterValidChar(fullcode));
                SoapHttpClient client = new SoapHttpClient(requestUri);
                string res = client.RequestResponse(XmlText);
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(res);
                XmlNodeList nodes = xmldoc.GetElementsByTagName("GetPagesByBizcodeResult");
                // A missing result element, or one with no children, gives an empty list rather
                // than an exception.
                if (nodes.Count > 0 && nodes[0].ChildNodes.Count > 0)
                {
                    foreach (XmlNode nodedetail in nodes[0].ChildNodes)
                    {
                        try
                        {
                            ModuleMeta meta = new ModuleMeta();
                            // Fields are read by position, so each item's child order must match
                            // indexes 0 to 13 as listed; numeric, date and boolean fields use
                            // InnerXml, text fields InnerText, and booleans are lower-cased before
                            // conversion.
                            meta.ModuleId = Convert.ToInt64(nodedetail.ChildNodes[0].InnerXml);
                            meta.ModuleCode = nodedetail.ChildNodes[1].InnerText;
                            meta.ModuleName = nodedetail.ChildNodes[2].InnerText;
                            meta.LinkUrl = nodedetail.ChildNodes[3].InnerText;
                            meta.ModuleType = Convert.ToInt64(nodedetail.ChildNodes[4].InnerXml);
                            meta.OrderNo = Convert.ToInt32(nodedetail.ChildNodes[5].InnerXml);
                            meta.Enabled = Convert.ToBoolean(nodedetail.ChildNodes[6].InnerXml.ToLower());
                            meta.CreateUser = Convert.ToInt64(nodedetail.ChildNodes[7].InnerXml);
                            meta.Description = nodedetail.ChildNodes[8].InnerText;
                            meta.CreateDate = Convert.ToDateTime(nodedetail.ChildNodes[9].InnerXml);
                            meta.IsCustom = Convert.ToBoolean(nodedetail.ChildNodes[10].InnerXml.ToLower());
                            meta.Deleted = Convert.ToBoolean(nodedetail.ChildNodes[11].InnerXml.ToLower());
                            meta.BizFullcode = nodedetail.ChildNodes[12].InnerText;
                            meta.CategoryId = Convert.ToInt64(nodedetail.ChildNodes[13].InnerXml);
                            list.Add(meta);
                        }
                        catch (Exception ex)
                        {
                            // A record that fails to convert is logged and skipped; the remaining
                            // records are still read.
                            VALRELIO.Runtime.Common.Logging.IGTPLog Log = VALRELIO.Runtime.Common.Logging.VALRELIOLogManager.GetLogger<VALRELIO.Runtime.Common.Logging.IGTPLog>();
                            Log.WriteExceptionLog(ex);
                        }
                    }
                }
                return list;
            }
            catch (Exception exc)
            {
                // Errors from the request or the XML parsing are wrapped here, keeping only the
                // original message.
                throw new VALRELIOPortalBizException("获取执行结果异常,原结果信息为:" + exc.Message);
            }
        }

        public IList<ModuleMeta> GetPagesByBizcode(string fullcode)
        {
            // Takes the address from the current HTTP request, so it throws outside a web request.
            return GetPagesByBizcode(GetServiceAddr(), fullcode);
        }
        #endregion


        #endregion
    }
}
