/*
 * Empty order service, which the IDependency marker lets the container register.
 */
namespace CylaZo.OrderProcess.Services
{
    /// <summary>
    /// 订单服务
    /// </summary>
    public interface IOrderService : IDependency
    {
    }

    public class OrderService : IOrderService
    {
    }
}
