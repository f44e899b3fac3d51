// Stand-in for the VALRELIO platform's entity persistence behind the Portal services: a plain in-memory store,
// one list per entity type.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALRELIO.Runtime.Biz.Query;

namespace VALRELIO.Runtime.Biz.Service
{
    public interface IEntityService<T>
    {
        IList<T> GetEntityList(Criteria criteria);

        T GetEntity(long key);

        void InsertEntity(T entity);

        void UpdateEntity(T entity);

        void DeleteEntity(KeyCriteria<long> key);
    }

    /// <summary>
    /// 实体服务：实体按主键属性保存在内存中
    /// </summary>
    public class EntityService<T> : IEntityService<T>
    {
        private static readonly List<T> _entities = new List<T>();
        private readonly PropertyInfo _key;

        public EntityService(string keyProperty)
        {
            _key = typeof(T).GetProperty(keyProperty);
        }

        private long KeyOf(T entity)
        {
            return Convert.ToInt64(_key.GetValue(entity));
        }

        public IList<T> GetEntityList(Criteria criteria)
        {
            lock (_entities)
            {
                return _entities.Where(e => criteria.Filter == null || criteria.Filter.Match(e)).ToList();
            }
        }

        public T GetEntity(long key)
        {
            lock (_entities)
            {
                return _entities.FirstOrDefault(e => KeyOf(e) == key);
            }
        }

        public void InsertEntity(T entity)
        {
            lock (_entities)
            {
                if (KeyOf(entity) <= 0)
                {
                    _key.SetValue(entity, Convert.ChangeType(_entities.Select(KeyOf).DefaultIfEmpty(0).Max() + 1, _key.PropertyType));
                }
                _entities.Add(entity);
            }
        }

        public void UpdateEntity(T entity)
        {
            lock (_entities)
            {
                int index = _entities.FindIndex(e => KeyOf(e) == KeyOf(entity));
                if (index >= 0)
                {
                    _entities[index] = entity;
                }
            }
        }

        public void DeleteEntity(KeyCriteria<long> key)
        {
            lock (_entities)
            {
                _entities.RemoveAll(e => KeyOf(e) == key.Key);
            }
        }
    }
}
