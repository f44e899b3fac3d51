/*
 * Returns the portal home pages of one menu frame. It builds a Criteria that filters FrameId to
 * the given id, then queries PortalPage entities through a new EntityService keyed on PageId on
 * each call.
 */
using System.Collections.Generic;
using VALRELIO.Portal.Entities;
using VALRELIO.Runtime.Biz.Query;
using VALRELIO.Runtime.Biz.Service;

namespace VALRELIO.Portal.Controllers
{
    public class PortalPageController
    {
        /// <summary>
        /// 取得菜单框架的门户首页
        /// </summary>
        /// <param name="frameId">菜单框架ID</param>
        /// <returns></returns>
        public IList<PortalPage> GetPortalPages(long frameId)
        {
            Criteria criteria = new Criteria();
            criteria.SetFilter(Filter.Equal("FrameId", frameId));
            return new EntityService<PortalPage>("PageId").GetEntityList(criteria);
        }
    }
}
