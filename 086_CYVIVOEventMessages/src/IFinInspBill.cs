namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 成品检验单对外服务（注册为成品检验单控制器）
    /// </summary>
    public interface IFinInspBill
    {
    }
}
