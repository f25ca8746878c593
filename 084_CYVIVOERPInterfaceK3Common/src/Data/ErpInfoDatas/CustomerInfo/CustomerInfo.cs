namespace CYVIVO.ERPInterface.K3.Common.Data.ErpInfoDatas.CustomerInfo
{
    /// <summary>
    /// 【WMS】客户
    /// </summary>
    class CustomerInfo
    {
        /// <summary>
        /// 客户内码 
        /// </summary>
        public string FCUSTID { get; set; }
        /// <summary>
        /// 客户代码 
        /// </summary>
        public string FNumber { get; set; }
        /// <summary>
        /// 客户名称 
        /// </summary>
        public string FName { get; set; }
        /// <summary>
        /// 禁用状态 
        /// </summary>
        public string FForbidStatus { get; set; }
        /// <summary>
        /// 执行要求 
        /// </summary>
        public string F_EVTATRO_ZCYQ { get; set; }
        /// <summary>
        /// 客户来源类型 
        /// </summary>
        public string F_EVTATRO_BASEXSY__FName { get; set; }
        /// <summary>
        /// 国家(编码)
        /// </summary>
        public string FCOUNTRY__FDATAVALUE { get; set; }
        /// <summary>
        /// 省份(编码)
        /// </summary>
        public string FPROVINCIAL__FDATAVALUE { get; set; }
        /// <summary>
        /// 省份(编码)
        /// </summary>
        public string FPROVINCE__FDATAVALUE { get; set; }
        /// <summary>
        /// 城市(编码)
        /// </summary>
        public string FCITY__FDATAVALUE { get; set; }
        /// <summary>
        /// 开发联系人 
        /// </summary>
        public string F_evtatro_KFLXR { get; set; }
        /// <summary>
        /// 地址 
        /// </summary>
        public string FADDRESS { get; set; }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string F_evtatro_SJHM { get; set; }
        /// <summary>
        /// 样品体检 的 FDataValue
        /// </summary>
        public string F_evtatro_tpqk { get; internal set; }
        /// <summary>
        /// No summary comment; the short name is stored as given and may be null.
        /// </summary>
        public string FShortName { get; set; }
    }
}
