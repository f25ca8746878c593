namespace CYVIVO.EventMessages.Common.Items
{
    /// <summary>
    /// 指定物料的生产订单服务（APS注册，供其他模块解析）
    /// </summary>
    public interface IAppointedProductOrder
    {
    }

    /// <summary>
    /// 指定物料的需求管理服务（APS注册，供其他模块解析）
    /// </summary>
    public interface IAppointedDemandManagement
    {
    }
}
