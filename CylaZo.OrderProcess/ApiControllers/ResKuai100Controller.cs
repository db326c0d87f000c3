/*
 * Serves two GET endpoints that report shipment tracking for an order, keeping a stored copy of
 * the tracking service's answer in the database. Both actions reject an empty id, load the order,
 * then look up its OrderLogistics header. With no header they query the service by the order's
 * shipping code and number, then save a header and its detail rows. If the stored state is not 3
 * they query again, update the header and replace every detail row. At state 3 they read only
 * stored rows. ResKuai returns the full track list with the order's shipping name and number;
 * NewResKuai returns only the newest node.
 */
using CylaZo.Data;
using CylaZo.Data.Services;
using CylaZo.OrderProcess.ApiModels;
using CylaZo.OrderProcess.Models;
using CylaZo.OrderProcess.Services;
using CylaZo.WebApi.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web.Http;

namespace CylaZo.OrderProcess.ApiControllers
{
    /// <summary>
    /// 第三方平台物流Api
    /// </summary>
    public class ResKuai100Controller : BaseApiController
    {
        /// <summary>
        /// _resKuai100Service runs the remote query and the inserts, updates, deletes and reads of
        /// logistics rows; _currencyService loads the order and its header.
        /// </summary>
        private readonly IResKuai100Service _resKuai100Service;
        private readonly ICurrencyService _currencyService;
        private readonly IOrderService _orderService;

        public ResKuai100Controller(IResKuai100Service resKuai100Service, ICurrencyService currencyService, IOrderService orderService)
        {
            _resKuai100Service = resKuai100Service;
            _currencyService = currencyService;
            _orderService = orderService;
        }
        /// <summary>
        /// 查询订单物流信息
        /// </summary>
        [HttpGet]
        public ApiResult ResKuai(Guid orderId)
        {
            var apiResult = new ApiResult();
            // An empty Guid is rejected before any database or remote call, with 订单Id passed as
            // the exception's parameter name.
            if (orderId.Equals(Guid.Empty))
            {
                throw new ArgumentNullException("订单Id");
            }
            var order = _currencyService.GetSingleById<Models.Order>(orderId);
            // A missing order ends the request with code 0001; nothing is queried or saved.
            if (order == null)
                throw new WebApiInnerException("0001", "订单不存在");
            // Matched on OrderId only; whether a header exists, and what its State is, picks one
            // of the three paths below.
            var orderLogistics = _currencyService.GetSingleByCondition<OrderLogistics>(o => o.OrderId == orderId);
            if (orderLogistics == null)
            {
                //主动请求物流信息
                var resKuai100Model = _resKuai100Service.Query(order.ShippingCode, order.ShippingNo);
                // A null response, or one without State, counts as failure with code 0002; the
                // service's Message is appended, and when the response itself is null the text
                // simply ends after the colon.
                if (resKuai100Model == null || resKuai100Model.State == null)
                    throw new WebApiInnerException("0002", "物流查询失败:" + resKuai100Model?.Message);
                // State arrives as text such as "3" and is converted to the int 3; Com and Nu are
                // stored as company and number.
                orderLogistics = new OrderLogistics
                {
                    OrderId = orderId,
                    State = Convert.ToInt32(resKuai100Model.State),
                    ComPany = resKuai100Model.Com,
                    Number = resKuai100Model.Nu,
                    UpdateTime = DateTime.Now,
                };
                // SaveOrderLogistics generates and assigns the Id before inserting. It must run
                // before the details are built, because each detail row carries this Id as
                // OrderLogisticsId.
                orderLogistics.Id = _resKuai100Service.SaveOrderLogistics(orderLogistics);
                var orderLogisticsDetails = new List<OrderLogisticsDetail>();
                // Each track node becomes a detail row with a fresh key; Convert.ToDateTime gives
                // DateTime.MinValue for a null Time and throws on text it cannot parse.
                if (resKuai100Model.Data != null && resKuai100Model.Data.Count > 0)
                {
                    foreach (var resData in resKuai100Model.Data)
                    {
                        OrderLogisticsDetail orderLogisticsDetail = new OrderLogisticsDetail
                        {
                            Id = KeyGenerator.GetGuidKey(),
                            OrderLogisticsId = orderLogistics.Id,
                            Time = Convert.ToDateTime(resData.Time),
                            Context = resData.Context
                        };
                        orderLogisticsDetails.Add(orderLogisticsDetail);
                    }

                }
                // With no nodes the list is empty, so the insert saves nothing and returns false;
                // the result is not used here.
                _resKuai100Service.Createlist(orderLogisticsDetails);

                // The reply is built from the service's nodes rather than reread from the
                // database, so when Data is null the list is null instead of empty.
                var details = resKuai100Model.Data?.Select(d => new ApiOrderLogisticsDetail(d)).ToList();
                var result = new
                {
                    OrderLogisticsDetailModels = details,
                    order.ShippingName,
                    order.ShippingNo
                };
                apiResult.SetData(result, false);
            }
            else
            {

                // Any state other than 3 triggers a fresh remote query on every call; state 3 is
                // treated as final and served from stored rows without contacting the service.
                if (orderLogistics.State != 3)
                {
                    //主动请求物流信息
                    var resKuai100Model = _resKuai100Service.Query(order.ShippingCode, order.ShippingNo);
                    if (resKuai100Model == null || resKuai100Model.State == null)
                        throw new WebApiInnerException("0002", "物流查询失败:" + resKuai100Model?.Message);
                    // Only State and UpdateTime are refreshed; ComPany and Number keep the values
                    // from the first save.
                    orderLogistics.State = Convert.ToInt32(resKuai100Model.State);
                    orderLogistics.UpdateTime = DateTime.Now;
                    _resKuai100Service.UpdateOrderLogistics(orderLogistics);
                    // All stored nodes of this header are removed before the new ones are
                    // inserted, so the stored list mirrors the latest response. Inserting first
                    // would let this delete remove the fresh rows too, since they share the same
                    // OrderLogisticsId.
                    _resKuai100Service.DeleteOrderLogisticsDetail(orderLogistics.Id);

                    var orderLogisticsDetails = new List<OrderLogisticsDetail>();
                    if (resKuai100Model.Data != null && resKuai100Model.Data.Count > 0)
                    {
                        foreach (var resData in resKuai100Model.Data)
                        {
                            OrderLogisticsDetail orderLogisticsDetail = new OrderLogisticsDetail
                            {
                                Id = KeyGenerator.GetGuidKey(),
                                OrderLogisticsId = orderLogistics.Id,
                                Time = Convert.ToDateTime(resData.Time),
                                Context = resData.Context
                            };
                            orderLogisticsDetails.Add(orderLogisticsDetail);
                        }

                    }
                    _resKuai100Service.Createlist(orderLogisticsDetails);
                    // As on the first-fetch path, the list comes from the response, not from the
                    // rows just saved.
                    var details = resKuai100Model.Data?.Select(d=>new ApiOrderLogisticsDetail(d)).ToList();
                    var result = new
                    {
                        OrderLogisticsDetailModels = details,
                        order.ShippingName,
                        order.ShippingNo
                    };
                    apiResult.SetData(result, false);
                }
                else
                {
                    // Stored path: rows are read from the database and mapped through the
                    // OrderLogisticsDetail constructor; no remote call is made.
                    var storedDetails = _resKuai100Service.GetOrderLogisticsDetail(orderLogistics.Id);
                    var result = new
                    {
                        OrderLogisticsDetailModels = storedDetails.Select(d => new ApiOrderLogisticsDetail(d)).ToList(),
                        order.ShippingName,
                        order.ShippingNo
                    };
                    apiResult.SetData(result, false);
                }
               

            }
            return apiResult;
        }
        /// <summary>
        /// 查询订单最新物流信息
        /// </summary>
        [HttpGet]
        public ApiResult NewResKuai(Guid orderId)
        {
            var apiResult = new ApiResult();
            // Same validation and lookups as ResKuai: empty id rejected, missing order gives 0001.
            if (orderId.Equals(Guid.Empty))
            {
                throw new ArgumentNullException("订单Id");
            }
            var order = _currencyService.GetSingleById<Models.Order>(orderId);
            if (order == null)
                throw new WebApiInnerException("0001", "订单不存在");
            var orderLogistics = _currencyService.GetSingleByCondition<OrderLogistics>(o => o.OrderId == orderId);
            if (orderLogistics == null)
            {
                //主动请求物流信息
                var resKuai100Model = _resKuai100Service.Query(order.ShippingCode, order.ShippingNo);
                if (resKuai100Model == null || resKuai100Model.State == null)
                    throw new WebApiInnerException("0002", "物流查询失败:" + resKuai100Model?.Message);
                orderLogistics = new OrderLogistics
                {
                    OrderId = orderId,
                    State = Convert.ToInt32(resKuai100Model.State),
                    ComPany = resKuai100Model.Com,
                    Number = resKuai100Model.Nu,
                    UpdateTime = DateTime.Now,
                };
                orderLogistics.Id = _resKuai100Service.SaveOrderLogistics(orderLogistics);
                var orderLogisticsDetails = new List<OrderLogisticsDetail>();
                if (resKuai100Model.Data != null && resKuai100Model.Data.Count > 0)
                {
                    foreach (var resData in resKuai100Model.Data)
                    {
                        OrderLogisticsDetail orderLogisticsDetail = new OrderLogisticsDetail
                        {
                            Id = KeyGenerator.GetGuidKey(),
                            OrderLogisticsId = orderLogistics.Id,
                            Time = Convert.ToDateTime(resData.Time),
                            Context = resData.Context
                        };
                        orderLogisticsDetails.Add(orderLogisticsDetail);
                    }

                }
                _resKuai100Service.Createlist(orderLogisticsDetails);
                // The newest node is read back from the database by latest Time rather than taken
                // from the response. If the response had no nodes this is null, SetData is never
                // called, and the ApiResult is returned without data.
                var recentlyModel = _resKuai100Service.GetNewOrderLogisticsDetail(orderLogistics.Id);

                if (recentlyModel != null)
                {
                    var result = new
                    {
                        StateContext = recentlyModel.Context,
                        StateAddTime = recentlyModel.Time,
                    };
                    apiResult.SetData(result, false);
                }

            }
            else
            {
                // Same rule as ResKuai: only state 3 skips the remote query.
                if (orderLogistics.State != 3)
                {
                    //主动请求物流信息
                    var resKuai100Model = _resKuai100Service.Query(order.ShippingCode, order.ShippingNo);
                    if (resKuai100Model == null || resKuai100Model.State == null)
                        throw new WebApiInnerException("0002", "物流查询失败:" + resKuai100Model?.Message);
                    orderLogistics.State = Convert.ToInt32(resKuai100Model.State);
                    orderLogistics.UpdateTime = DateTime.Now;
                    _resKuai100Service.UpdateOrderLogistics(orderLogistics);
                    // Delete must precede the insert, as in ResKuai, so the newest-node read sees
                    // only this response's rows.
                    _resKuai100Service.DeleteOrderLogisticsDetail(orderLogistics.Id);

                    var orderLogisticsDetails = new List<OrderLogisticsDetail>();
                    if (resKuai100Model.Data != null && resKuai100Model.Data.Count > 0)
                    {
                        foreach (var resData in resKuai100Model.Data)
                        {
                            OrderLogisticsDetail orderLogisticsDetail = new OrderLogisticsDetail
                            {
                                Id = KeyGenerator.GetGuidKey(),
                                OrderLogisticsId = orderLogistics.Id,
                                Time = Convert.ToDateTime(resData.Time),
                                Context = resData.Context
                            };
                            orderLogisticsDetails.Add(orderLogisticsDetail);
                        }

                    }
                    _resKuai100Service.Createlist(orderLogisticsDetails);
                    var recentlyModel = _resKuai100Service.GetNewOrderLogisticsDetail(orderLogistics.Id);

                    if (recentlyModel != null)
                    {
                        var result = new
                        {
                            StateContext = recentlyModel.Context,
                            StateAddTime = recentlyModel.Time,
                        };
                        apiResult.SetData(result, false);
                    }


                }
                else
                {
                    // Stored path: only the newest stored node is read and no remote call is made;
                    // with no stored nodes no data is set.
                    var recentlyModel = _resKuai100Service.GetNewOrderLogisticsDetail(orderLogistics.Id);

                    if (recentlyModel != null)
                    {
                        var result = new
                        {
                            StateContext = recentlyModel.Context,
                            StateAddTime = recentlyModel.Time,
                        };
                        apiResult.SetData(result, false);
                    }

                }

            }
            return apiResult;
        }

    }
}
