namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.ProcessInfos
{
    /// <summary>
    /// 【WMS】生产工序
    /// </summary>
    public class ProcessInfo
    {
        /// <summary>
        /// 单据内码
        /// </summary>
        public string FID { get; set; }
        /// <summary>
        /// 工序编码
        /// </summary>
        public string FNumber { get; set; }
        /// <summary>
        /// 工序名称
        /// </summary>
        public string FName { get; set; }
    }
}
