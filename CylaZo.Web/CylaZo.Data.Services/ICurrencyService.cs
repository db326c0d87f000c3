/*
 * Contract for the generic data service. As an IDependency it is registered under this interface,
 * and the filters, services and tests resolve it from the container.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace CylaZo.Data.Services
{
    /// <summary>
    /// 通用数据服务
    /// </summary>
    public interface ICurrencyService : IDependency
    {
        T GetSingleById<T>(object id) where T : class;

        /// <summary>
        /// Answers the first match, or null when nothing matches.
        /// </summary>
        T GetSingleByCondition<T>(Expression<Func<T, bool>> predicate) where T : class;

        bool Create<T>(T model) where T : class;

        bool Update<T>(T model) where T : class;

        List<T> GetList<T>(Expression<Func<T, bool>> predicate) where T : class;

        /// <summary>
        /// 分页查询，pageNo 从 1 开始，按 Id 排序
        /// </summary>
        List<T> GetListPaged<T>(int pageNo, int limit, Expression<Func<T, bool>> predicate, out int totalCount) where T : class;
    }
}
