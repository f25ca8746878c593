namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 员工电子签名 服务接口（由 MED 核心模块实现并登记）
    /// </summary>
    public interface IEmployeeSign
    {
    }
}
