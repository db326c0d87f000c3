/*
 * Enumerates the two order kinds, each stored as an int and tagged with a display description.
 */
using System.ComponentModel;

namespace CylaZo.OrderProcess.Models
{
    public enum OrderType
    {
        /// <summary>
        /// 金额商城
        /// </summary>
        [Description("金额商城")]
        MoneyOrder = 0,
        /// <summary>
        ///在售
        /// </summary>
        [Description("在售")]
        IntegralOrder = 1
    }
}
