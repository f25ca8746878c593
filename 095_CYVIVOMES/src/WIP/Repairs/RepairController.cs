namespace CYVIVO.MES.WIP.Repairs
{
    /// <summary>
    /// 维修采集控制器：维修采集界面按工作单元取、切换资源的在制工单（见 WipController）
    /// </summary>
    public class RepairController : WipController
    {
    }
}
