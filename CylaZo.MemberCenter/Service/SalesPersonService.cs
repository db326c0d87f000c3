/*
 * Totals the goods amounts of non-canceled orders for each customer whose ParentIds equals the
 * given user id. It then pages that per-customer list, while the count and grand total stay
 * computed over all customers.
 */
using System;
using CylaZo.Data.Services;
using System.Linq;
using CylaZo.MemberCenter.ApiModels;
using CylaZo.MemberBase.Models;
using CylaZo.OrderProcess.Models;

namespace CylaZo.MemberCenter.Service
{
    public class SalesPersonService : ISalesPersonService
    {
        private readonly ICurrencyService _currencyService;

        public SalesPersonService(ICurrencyService currencyService)
        {
            _currencyService = currencyService;
        }

        public TotalFeeModel MyChildsFee(string userId, DateTime beginTime, DateTime endTime, bool isPay, int pageNo = 1, int limit = 10)
        {
            var childs = _currencyService.GetList<Member>(x => x.ParentIds == userId && x.MemberType == MemberType.Customer);

            // One order query runs per customer. With isPay false no payment filter applies, and
            // with true only PayStatus.Success orders count. Both date bounds are inclusive.
            var memberFee = childs.Select(item => new { item, ordersFee = _currencyService.GetList<Order>(x => x.MemberId == item.Id && (!isPay || x.PayStatus == PayStatus.Success) && x.CreateTime >= beginTime && x.CreateTime <= endTime && x.OrderStatus != OrderStatus.Canceled) })
                .Select(o => new MemberFeeModel()
                {
                    Id = o.item.Id,
                    Name = o.item.NickName,
                    PhoneNumber = o.item.PhoneNumber,
                    TotalFee = o.ordersFee.Sum(s => s.GoodsAmount)
                }).ToList();

            // Skip uses (pageNo - 1) * limit, so pageNo 2 with limit 10 returns customers 11 to
            // 20.
            var model = new TotalFeeModel
            {
                TotalCount = childs.Count(),
                MemberFee = memberFee.Skip((pageNo - 1) * limit).Take(limit).ToList()
            };
            // Summed over every customer, not just the returned page.
            model.TotalFee = memberFee.Sum(x => x.TotalFee);
            return model;
        }

    }
}
