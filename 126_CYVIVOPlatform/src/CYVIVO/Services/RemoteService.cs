namespace CYVIVO.Services
{
    /// <summary>
    /// 远程服务的基类：由服务容器创建，公开的虚方法可由数据门户按名称调用
    /// </summary>
    public abstract class RemoteService
    {
    }
}
