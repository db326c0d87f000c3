using System;
using CylaZo.Data.Services;
using CylaZo.MemberCenter.ApiModels;

namespace CylaZo.MemberCenter.Service
{
    /// <summary>
    /// The controller passes the authenticated caller's Id as userId, never a client-supplied
    /// value; pageNo defaults to 1 and limit to 10.
    /// </summary>
    public interface ISalesPersonService: IDependency
    {
        /// <summary>
        /// 销售子账号总业绩
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="beginTime"></param>
        /// <param name="endTime"></param>
        /// <param name="isPay">true:仅统计已支付订单</param>
        /// <param name="pageNo"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        TotalFeeModel MyChildsFee(string userId, DateTime beginTime, DateTime endTime, bool isPay, int pageNo = 1, int limit = 10);
    }
}
