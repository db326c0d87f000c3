namespace CylaZo
{
    /// <summary>
    /// 依赖注入标记：实现它的服务由容器注册
    /// </summary>
    public interface IDependency
    {
    }
}
