/*
 * Plain holder for a page's business code, page code and URL, with the page name and description
 * typed as IMultilingualField rather than string.
 */
using VALRELIO.Runtime.Metadata.Model;

namespace VALRELIO.Portal.Service
{
    public class PageInfo
    {
        public string BizFullCode
        {
            get;
            set;
        }

        public string PageCode
        {
            get;
            set;
        }
        public IMultilingualField PageName
        {
            get;
            set;
        }
        public string Url
        {
            get;
            set;
        }
        public IMultilingualField PageDescription
        {
            get;
            set;
        }
    }
}
