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
            string det = t.Namespace + "." + t.Name.Substring(1) + "Impl";
            object obj;
            lock (thislock)
            {
                _dic.TryGetValue(det, out obj);
                if (obj == null)
                {
                    Type implType = System.Reflection.Assembly.GetExecutingAssembly().GetType(det);
                    obj = Activator.CreateInstance(implType);
                    _dic.Add(det, obj);
                }
            }
            return (T)obj;
        }
    }
}
