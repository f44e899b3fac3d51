/*
 * Exception type for portal business errors. Its constructors pass a message, and optionally the
 * exception that caused it, to the base Exception.
 */
using System;

namespace VALRELIO.Portal.Biz.Exceptions
{
    /// <summary>
    /// 门户业务异常
    /// </summary>
    public class VALRELIOPortalBizException : Exception
    {
        public VALRELIOPortalBizException(string message)
            : base(message)
        {
        }

        public VALRELIOPortalBizException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
