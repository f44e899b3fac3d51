/*
 * Returns one shared instance per service interface. The interface name minus its first character
 * plus "Impl" gives the class name, so IPageService maps to
 * VALRELIO.Portal.Service.PageServiceImpl. That class is created by reflection from this assembly
 * and cached under a lock.
 */
using System;
using System.Collections.Generic;
 

namespace VALRELIO.Portal.Service
{
    public class PortalServiceFactory
    {
        private static Dictionary<string, object> _dic = new Dictionary<string, object>();
        private static object thislock = new object();
        public static T GetService<T>()
        {
            Type t = typeof(T);
            string implName = t.Namespace + "." + t.Name.Substring(1) + "Impl";
            object obj;
            lock (thislock)
            {
                _dic.TryGetValue(implName, out obj);
                if (obj == null)
                {
                    // If no such type exists, GetType returns null and Activator.CreateInstance
                    // throws ArgumentNullException.
                    Type implType = System.Reflection.Assembly.GetExecutingAssembly().GetType(implName);
                    obj = Activator.CreateInstance(implType);
                    _dic.Add(implName, obj);
                }
            }
            return (T)obj;
        }
    }
}
