using System;
using System.ComponentModel.DataAnnotations.Schema;
namespace CylaZo.OrderProcess.Models
{
    /// <summary>
    /// 销售订单物流
    /// </summary>
    [Table("Bnt_Order_Logistics")]
    public class OrderLogistics
    {
        /// <summary>
        /// 物流Id
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// 订单Id
        /// </summary>
        public Guid OrderId { get; set; }
        /// <summary>
        /// 物流状态：0-在途，1--揽件，2--疑难，3--签收，4--退签，5--派件，6--退回
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// 物流公司名称
        /// </summary>
        public string ComPany { get; set; }
        /// <summary>
        /// 物流单号
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }
    }
    /// <summary>
    /// 订单物流详情
    /// </summary>
    [Table("Bnt_Order_Logistics_Detail")]
    public class OrderLogisticsDetail
    {
        /// <summary>
        /// 物流详情Id
        /// </summary>
        public Guid Id { get; set; }
        /// <summary>
        /// 物流Id
        /// </summary>
        public Guid OrderLogisticsId { get; set; }
        /// <summary>
        /// 跟踪时间
        /// </summary>
        public DateTime Time { get; set; }
        /// <summary>
        /// 物流跟踪信息
        /// </summary>
        public string Context { get; set; }
    }


}
