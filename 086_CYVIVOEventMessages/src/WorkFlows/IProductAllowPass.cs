namespace CYVIVO.EventMessages.WorkFlows
{
    /// <summary>
    /// 产品放行单 工作流服务接口（由数据追溯业务模块实现并登记）
    /// </summary>
    public interface IProductAllowPass
    {
    }
}
