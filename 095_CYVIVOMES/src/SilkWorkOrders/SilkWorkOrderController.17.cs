using CYVIVO.Domain;

namespace CYVIVO.MES.SilkWorkOrders
{
    /// <summary>
    /// 在单据工单（Controller）里实现与工单相关的业务方法
    /// </summary>
    public partial class SilkWorkOrderController : DomainController
    {
    }
}
