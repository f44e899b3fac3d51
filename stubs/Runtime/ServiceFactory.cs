// Stand-in for the VALRELIO platform's service factory (VALRELIO.Runtime.Biz.Service), which is not part of this project.
using System;
using System.Collections.Concurrent;

namespace VALRELIO.Runtime.Biz.Service
{
    /// <summary>
    /// 服务工厂：按 I{Name} 找到同一程序集、同一命名空间中的 {Name}Impl，创建并保存
    /// </summary>
    public static class ServiceFactory
    {
        private static readonly ConcurrentDictionary<Type, object> _services = new ConcurrentDictionary<Type, object>();

        public static T GetService<T>()
        {
            return (T)_services.GetOrAdd(typeof(T), t => Activator.CreateInstance(t.Assembly.GetType(t.Namespace + "." + t.Name.Substring(1) + "Impl", true), true));
        }
    }
}
