namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.RoutingProcessInfos
{
    /// <summary>
    /// 【WMS】工艺路线生产工艺表
    /// </summary>
    public class RoutingProcessInfo
    {
        /// <summary>
        /// Every field of this record is a string, FID included, so two routings can only be
        /// compared as text.
        /// </summary>
        public string FID { get;set; }
        /// <summary>
        /// 策略编码
        /// </summary>
        public string FNumber { get; set; }
        /// <summary>
        /// 策略名称
        /// </summary>
        public string FName { get; set; }
        /// <summary>
        /// 工序号
        /// </summary>
        public string FSubEntity__FOperNumber { get; set; }
        /// <summary>
        /// 工序编码
        /// </summary>
        public string FProcessId__FNumber { get; set; }
        /// <summary>
        /// 工序名称
        /// </summary>
        public string FProcessId__FName { get; set; }
    }
}
