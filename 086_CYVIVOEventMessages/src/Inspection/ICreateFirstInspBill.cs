namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 按生产首件报检事件创建首检单
    /// </summary>
    public interface ICreateFirstInspBill
    {
        /// <summary>
        /// 生成首检单
        /// </summary>
        void GenerateFirstInspBill(FirstInspBillEvent billEvent);
    }
}
