/*
 * Declares the page-management contract for the portal and a two-value page status. Pages are
 * registered, looked up, unregistered or switched on and off by page code, and menu and page
 * scripts are produced per frame id. Most operations come in pairs, one without and one with a
 * leading serviceUrl argument.
 */
using System;
using System.Collections.Generic;
using VALRELIO.Runtime.Biz;

namespace VALRELIO.Portal.Service
{
    /// <summary>
    /// Numeric values matter where the status is stored or compared as a number: Stop is 0 and Used
    /// is 1.
    /// </summary>
    public enum EnumPagestus{
        Stop=0,
        Used=1
    }
    public interface IPageService
    {

        String GetPagePathName(String PageCode);

        String GetPagePathName(String serviceUrl, String PageCode);

        Boolean IsExistPage(String PageCode);

        Boolean IsExistPage(String serviceUrl, String PageCode);

        Boolean RegisterPage(IList<PageInfo> Pages);

        Boolean RegisterPage(String serviceUrl, IList<PageInfo> Pages);

        /// <summary>
        /// Same registration as the two-argument overload, plus an isSyncmenu flag.
        /// </summary>
        Boolean RegisterPage(String serviceUrl, IList<PageInfo> Pages, Boolean isSyncmenu);
        
        String GetRegisterPageScript(IList<PageInfo> Pages, Int32 minValue, Int32 maxValue);

        String GetMakeMenuScript(long frameId, bool renew);
        
        String MakePortalPageScript(long frameId, bool isDel);

        void MakeMenu(Int64 frameId, Boolean renew);

        Boolean UnRegisterPage(String[] PageCode);

        Boolean UnRegisterPage(String serviceUrl, String[] PageCode);
        
        /// <summary>
        /// Takes an array, so one call sets a single status for several page codes at once.
        /// </summary>
        Boolean ChangePagestatus(String[] PageCode,EnumPagestus status);
        
        Boolean ChangePagestatus(String serviceUrl, String[] PageCode,EnumPagestus status);

        //根据模块编码获取模块权限，模块编码，功能编码
        System.Collections.Generic.IList<ModuleMeta> GetPagesByBizcode(String serviceUrl, String fullcode);
        System.Collections.Generic.IList<ModuleMeta> GetPagesByBizcode(String fullcode);

        String GetPageByCode(String moduleCode);
        String GetPageByCode(String serviceUrl, String moduleCode);

        String GetPagesByFullcode(String fullcode);
        String GetPagesByFullcode(String serviceUrl,String fullcode);
    }
}
