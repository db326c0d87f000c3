/*
 * Implements the generic data access used by the site and the tests. Each call opens its own
 * OrderProcessDbContext, runs one lookup, insert, update or query, and disposes the context.
 * Returned entities are therefore not tracked by any context, and nothing is shared between calls.
 * Paged queries are ordered by the entity's Id property, so pages stay stable.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using CylaZo.OrderProcess;

namespace CylaZo.Data.Services
{
    /// <summary>
    /// 通用数据服务的 EF6 实现
    /// </summary>
    public class CurrencyService : ICurrencyService
    {
        public T GetSingleById<T>(object id) where T : class
        {
            using (var dbContext = new OrderProcessDbContext())
            {
                return dbContext.Set<T>().Find(id);
            }
        }

        public T GetSingleByCondition<T>(Expression<Func<T, bool>> predicate) where T : class
        {
            using (var dbContext = new OrderProcessDbContext())
            {
                return dbContext.Set<T>().FirstOrDefault(predicate);
            }
        }

        public bool Create<T>(T model) where T : class
        {
            using (var dbContext = new OrderProcessDbContext())
            {
                dbContext.Set<T>().Add(model);
                // True when SaveChanges writes at least one row.
                return dbContext.SaveChanges() > 0;
            }
        }

        public bool Update<T>(T model) where T : class
        {
            using (var dbContext = new OrderProcessDbContext())
            {
                // Attaches the detached entity as Modified, so every mapped column is written from
                // the given object, not only the changed ones.
                dbContext.Entry(model).State = EntityState.Modified;
                return dbContext.SaveChanges() > 0;
            }
        }

        public List<T> GetList<T>(Expression<Func<T, bool>> predicate) where T : class
        {
            using (var dbContext = new OrderProcessDbContext())
            {
                return dbContext.Set<T>().Where(predicate).ToList();
            }
        }

        public List<T> GetListPaged<T>(int pageNo, int limit, Expression<Func<T, bool>> predicate, out int totalCount) where T : class
        {
            using (var dbContext = new OrderProcessDbContext())
            {
                var query = dbContext.Set<T>().Where(predicate);
                // The count is taken on the filtered query before paging, so totalCount is the
                // full number of matches.
                totalCount = query.Count();
                var x = Expression.Parameter(typeof(T), "x");
                var id = Expression.Property(x, "Id");
                // Builds OrderBy(x => x.Id) as an expression because the Id type differs per
                // entity, and EF6 needs an ordered query before Skip. T must have a property named
                // Id, or Expression.Property throws ArgumentException.
                var ordered = query.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable), "OrderBy", new[] { typeof(T), id.Type }, query.Expression, Expression.Quote(Expression.Lambda(id, x))));
                // pageNo starts at 1. For example, pageNo 2 with limit 2 skips 2 rows and takes
                // the next 2.
                return ordered.Skip((pageNo - 1) * limit).Take(limit).ToList();
            }
        }
    }
}
