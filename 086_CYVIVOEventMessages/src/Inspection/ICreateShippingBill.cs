namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 按生产报检事件创建成品出货检验单
    /// </summary>
    public interface ICreateShippingBill
    {
        /// <summary>
        /// 产生检验单，返回检验单号
        /// </summary>
        string GenerateShippingBill(InspBillEvent billEvent);
    }
}
