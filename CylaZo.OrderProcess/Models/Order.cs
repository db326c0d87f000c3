/*
 * Holds one sales order: the member it belongs to, the courier's name, code and tracking number,
 * the goods amount, the payment and completion state, and the creation time. OrderProcessDbContext
 * maps it to a table named Order.
 */
using System;

namespace CylaZo.OrderProcess.Models
{
    /// <summary>
    /// 销售订单
    /// </summary>
    public class Order
    {
        public Guid Id { get; set; }

        public string MemberId { get; set; }

        /// <summary>
        /// 物流公司名称
        /// </summary>
        public string ShippingName { get; set; }

        /// <summary>
        /// 物流公司编码
        /// </summary>
        public string ShippingCode { get; set; }

        /// <summary>
        /// 物流单号
        /// </summary>
        public string ShippingNo { get; set; }

        /// <summary>
        /// MyChildsFee adds up this amount over a sales person's customers.
        /// </summary>
        public decimal GoodsAmount { get; set; }

        public PayStatus PayStatus { get; set; }

        /// <summary>
        /// A new order starts as Unfinished, because that is the enum's zero value; Unpaid is
        /// likewise the PayStatus default.
        /// </summary>
        public OrderStatus OrderStatus { get; set; }

        public DateTime CreateTime { get; set; }
    }

    public enum PayStatus
    {
        Unpaid = 0,
        Success = 1
    }

    public enum OrderStatus
    {
        Unfinished = 0,
        Completed = 1,
        Canceled = 2
    }
}
