namespace CYVIVO.ERPInterface.Common.Datas.ErpInfoDatas
{
    /// <summary>
    /// The operation number is a string, so sorting compares text: "100" sorts before "20".
    /// </summary>
    public class RoutingProcessData: ErpInfoData 
    {
        /// <summary>
        /// 标准工艺路线编码
        /// </summary>
        public string FNumber { get; set; }
        /// <summary>
        /// 标准工艺路线名称
        /// </summary>
        public string FName { get; set; }
        /// <summary>
        /// 工序号(固定步长10)
        /// </summary>
        public string FSubEntity_FOperNumber { get; set; }
        /// <summary>
        /// 工序ID
        /// </summary>
        public string FProcessIdNumber { get; set; }
        /// <summary>
        /// 工序名称
        /// </summary>
        public string FProcessName { get; set; }
        
    }
}
