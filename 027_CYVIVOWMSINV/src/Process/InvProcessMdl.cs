namespace CYVIVO.WMS.INV.Process
{
    /// <summary>
    /// 库内加工模块：库内加工单查询所属的模块标识
    /// </summary>
    public class InvProcessMdl
    {
    }
}
