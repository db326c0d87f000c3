/*
 * Declares an empty order query view model with only a parameterless constructor.
 */
namespace CylaZo.OrderProcess.ViewModels
{
    /// <summary>
    /// 订单查询模型
    /// </summary>
    public class OrderModelView
    {
        public OrderModelView()
        {

        }
    }

}
