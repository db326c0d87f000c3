/*
 * Serves two HTTP GET endpoints for sales staff, and each wraps its result in an ApiResult through
 * SetData. One endpoint returns a paged list of members whose type is SalesPerson, read directly
 * through the currency service. The other returns per-customer order totals for the calling sales
 * person, delegated to the sales-person service.
 */
using System;
using System.Web.Http;
using CylaZo.Data.Services;
using CylaZo.MemberCenter.Service;
using CylaZo.WebApi.Filters;
using CylaZo.WebApi.Models;
using CylaZo.MemberCenter.ApiModels;
using CylaZo.MemberBase.Models;

namespace CylaZo.MemberCenter.ApiControllers
{
    public class SalesPersonController : BaseApiController
    {
        private readonly ICurrencyService _currencyService;
        private readonly ISalesPersonService _salesPersonService;

        public SalesPersonController(ICurrencyService currencyService, ISalesPersonService salesPersonService)
        {
            _currencyService = currencyService;
            _salesPersonService = salesPersonService;
        }

        [HttpGet]
        public ApiResult SalesPersonList(int pageNo = 1, int limit = 10)
        {
            var result = new ApiResult();
            // With the default arguments this reads page 1 with 10 rows, and the filter keeps only
            // MemberExtension rows whose MemberType is SalesPerson.
            var list = _currencyService.GetListPaged<MemberExtension>(pageNo, limit, x => x.MemberType == MemberType.SalesPerson, out int totalCount);
            result.SetData(list, false);
            return result;
        }

        /// <summary>
        /// 获取销售的子账号下单总金额
        /// </summary>
        /// <returns></returns>
        [HttpGet, BasicAuthentication]
        public ApiResult MyChildsFee(DateTime beginTime, DateTime endTime, bool isPay, int pageNo = 1, int limit = 10)
        {
            var result = new ApiResult();
            // The report is scoped to the authenticated caller's Id. The time range and paging
            // values are bound from the query string.
            var model = _salesPersonService.MyChildsFee(AuthorizedUser.Id, beginTime, endTime, isPay, pageNo, limit);
            result.SetData(model, false);
            return result;
        }

    }
}
