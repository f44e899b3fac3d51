// Stand-in for the VALRELIO platform's event bus types (VALRELIO.Runtime.Biz.Event), which are not part of this project.
using System;
using System.Collections.Generic;

namespace VALRELIO.Runtime.Biz.Event
{
    public class VALRELIOEventArgs : EventArgs
    {
        public string EventName { get; set; }

        public IDictionary<string, object> RuntimeArgs { get; set; }
    }

    /// <summary>
    /// 事件订阅者：平台的事件总线按类型名创建并调用 DoEvent
    /// </summary>
    public abstract class AbstractEventSubscriber
    {
        public abstract void DoEvent(VALRELIOEventArgs args);
    }
}
