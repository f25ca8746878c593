namespace CYVIVO.MES.WIP.Assemblys
{
    /// <summary>
    /// 装配采集控制器：打印采集等装配界面按工作单元取、切换资源的在制工单（见 WipController）
    /// </summary>
    public class AssemblyController : WipController
    {
    }
}
