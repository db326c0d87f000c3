using CylaZo.Data;
using CylaZo.OrderProcess.Models;
using System.Collections.Generic;
using System;
using CylaZo.OrderProcess.ApiModels;

namespace CylaZo.OrderProcess.Services
{
    /// <summary>
    /// 物流接口方法
    /// </summary>
    public interface IResKuai100Service : IDependency
    {
        #region 物流方法

        /// <summary>
        /// 查询物流接口
        /// </summary>
        /// <param name="typeCom">快递公司编码</param>
        /// <param name="nu">物流单号</param>
        /// <returns></returns>
        ResKuai100Model Query(string typeCom, string nu);
        /// <summary>
        /// 添加物流信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        Guid SaveOrderLogistics(OrderLogistics model);
        /// <summary>
        ///批量添加物流详情
        /// </summary>
        /// <param name="modellist"></param>
        /// <returns></returns>
        bool Createlist(List<OrderLogisticsDetail> modellist);
        /// <summary>
        /// 更新物流信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool UpdateOrderLogistics(OrderLogistics model);
      

        /// <summary>
        /// 删除物流详情
        /// </summary>
        /// <param name="orderLogisticsId"></param>
        /// <returns></returns>
        int DeleteOrderLogisticsDetail(Guid orderLogisticsId);
        /// <summary>
        /// 查询物流详情
        /// </summary>
        /// <param name="orderLogisticsId"></param>
        /// <returns></returns>
        List<OrderLogisticsDetail> GetOrderLogisticsDetail(Guid orderLogisticsId);
        /// <summary>
        /// 获取最新物流详情
        /// </summary>
        /// <param name="orderLogisticsId"></param>
        /// <returns></returns>
        OrderLogisticsDetail GetNewOrderLogisticsDetail(Guid orderLogisticsId);

        #endregion


         
    }
}
