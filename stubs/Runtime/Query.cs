// Stand-in for the VALRELIO platform's query types (VALRELIO.Runtime.Biz.Query), which are not part of this project.
using System.Collections.Generic;
using System.Linq;

namespace VALRELIO.Runtime.Biz.Query
{
    public enum OperatorType
    {
        Equals
    }

    /// <summary>
    /// 过滤条件：属性路径（可用“.”导航）等于给定值，多个条件用 &amp; 组合
    /// </summary>
    public class Filter
    {
        private readonly List<KeyValuePair<string, object>> _conditions = new List<KeyValuePair<string, object>>();

        public static Filter New(string property, OperatorType operatorType, object value)
        {
            Filter filter = new Filter();
            filter._conditions.Add(new KeyValuePair<string, object>(property, value));
            return filter;
        }

        public static Filter Equal(string property, object value)
        {
            return New(property, OperatorType.Equals, value);
        }

        public static Filter operator &(Filter left, Filter right)
        {
            Filter filter = new Filter();
            filter._conditions.AddRange(left._conditions.Concat(right._conditions));
            return filter;
        }

        internal bool Match(object entity)
        {
            foreach (KeyValuePair<string, object> condition in _conditions)
            {
                object value = entity;
                foreach (string name in condition.Key.Split('.'))
                {
                    value = value == null ? null : value.GetType().GetProperty(name).GetValue(value);
                }
                if (!Equals(value, condition.Value))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Criteria
    {
        internal Filter Filter { get; private set; }

        public void SetFilter(Filter filter)
        {
            Filter = filter;
        }
    }

    public class KeyCriteria<T>
    {
        public T Key { get; private set; }

        public static explicit operator KeyCriteria<T>(T key)
        {
            return new KeyCriteria<T> { Key = key };
        }
    }
}
