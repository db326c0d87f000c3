using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using CylaZo.OrderProcess.Models;

namespace CylaZo.OrderProcess.ApiModels
{
    /// <summary>
    /// 快递100物流信息
    /// </summary>
    public class ResKuai100Model
    {
        /// <summary>
        /// 快递公司编码
        /// </summary>
        public string Com { get; set; }
        /// <summary>
        /// 单号
        /// </summary>
        public string Nu { get; set; }
        /// <summary>
        /// 轨迹列表
        /// </summary>
        public List<ResData> Data { get; set; }
        /// <summary>
        /// 单号状态 0：在途中 1：已揽收 2：疑难 3：已签收 4：退签 5：同城派送 6：退回
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 信息
        /// </summary>
        public string Message { get; set; }
        public string Condition { get; set; }
        public string Ischeck { get; set; }
    }
    /// <summary>
    /// 快递节点
    /// </summary>
    public class ResData
    {
        /// <summary>
        /// 时间
        /// </summary>
        public string Time { get; set; }
        /// <summary>
        /// 本节点物流信息
        /// </summary>
        public string Context { get; set; }
    }
    /// <summary>
    /// 业务返回类型
    /// </summary>
    public class ApiOrderLogisticsDetail
    {
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// 本节点物流信息
        /// </summary>
        public string Context { get; set; }
        /// <summary>
        /// Maps a stored detail row, whose time is already a DateTime. A null model throws on first
        /// access.
        /// </summary>
        public ApiOrderLogisticsDetail(OrderLogisticsDetail model)
        {
            Time = model.Time;
            Context = model.Context;
        }
        /// <summary>
        /// Maps a raw tracking node, whose time arrives as text, onto the same shape used for
        /// stored rows.
        /// </summary>
        public ApiOrderLogisticsDetail(ResData model)
        {
            // Parsed with the current culture. A null Time gives DateTime.MinValue, and text that
            // is not a date throws FormatException.
            Time = Convert.ToDateTime(model.Time);
            Context = model.Context;
        }
    }
}
