
namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Flat count task row that does not inherit the shared task data, so every task, bill, item
    /// and onhand field is declared here.
    /// </summary>
    public class AutomatedCountTaskData
    {
        /// <summary>
        /// Backing fields, so the getters below can map a null or empty value to "*".
        /// </summary>
        private string storerCode;
        private string projectNo;

        /// <summary>
        /// 任务Id
        /// </summary>
        public double TaskId { get; set; }
        /// <summary>
        /// 任务组Id
        /// </summary>
        public double TaskGroupId { get; set; }
        /// <summary>
        /// 任务编码
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 单据Id
        /// </summary>
        public double BillId { get; set; }
        /// <summary>
        /// 单据编码
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 单据行ID
        /// </summary>
        public double BillDtlId { get; set; }
        /// <summary>
        /// 单据行号
        /// </summary>
        public string BillDtlLineNo { get; set; }
        /// <summary>
        /// 物品Id
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// 物品编码
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物品名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 单位编码
        /// </summary>
        public string UnitCode { get; set; }
        /// <summary>
        /// 库存数量
        /// </summary>
        public decimal Qty { get; set; }
        /// <summary>
        /// 盘点数量
        /// </summary>
        public decimal ActCountQty { get; set; }
        /// <summary>
        /// 库存批次
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 是否新增库存信息
        /// </summary>
        public bool IsNewAdd { get; set; }
        /// <summary>
        /// 是否强制扫码执行
        /// </summary>
        public bool IsForceScan { get; set; }
        /// <summary>
        /// 移转储区
        /// </summary>
        public string FromAreaCode { get; set; }
        /// <summary>
        /// 储位编码
        /// </summary>
        public string FromLocCode { get; set; }
        /// <summary>
        /// Lpn
        /// </summary>
        public string FromLpn { get; set; }
        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get { return storerCode.IsNullOrEmpty() ? "*" : storerCode; } set { storerCode = value; } }
        /// <summary>
        /// 项目代码
        /// </summary>
        public string ProjectNo { get { return projectNo.IsNullOrEmpty() ? "*" : projectNo; } set { projectNo = value; } }
        /// <summary>
        /// 任务单号
        /// </summary>
        public string Task_No { get; set; }
        /// <summary>
        /// 盘点数量
        /// </summary>
        public decimal? ActualCountQty { get; set; }
        /// <summary>
        /// 是否动态库存
        /// </summary>
        public bool IsDynamicOnhand { get; set; }
        /// <summary>
        /// 是否是盲盘
        /// </summary>
        public bool IsBlindCount { get; set; }
        /// <summary>
        /// 数量显示
        /// </summary>
        public string StrQty { get; set; }
        /// <summary>
        /// 状态值
        /// </summary>
        public int? OnhandState { get; set; }
        /// <summary>
        /// 盘点任务单号(盘点复盘任务单号)
        /// </summary>
        public string CountTaskNo { get; set; }
        /// <summary>
        /// 状态显示值
        /// </summary>
        public string OnhandStateShow { get; set; }
        /// <summary>
        /// 是否要填数量
        /// </summary>
        public bool IsConfirmQty { get; set; }
        /// <summary>
        /// 是否有储位
        /// </summary>
        public bool IsLocation { get; set; }
        /// <summary>
        /// 是否SN
        /// </summary>
        public bool? IsSerialNumber { get; set; }
        /// <summary>
        /// 物品扩展属性
        /// </summary>
        public string ItemExtProp { get; set; }
        /// <summary>
        /// 物品扩展属性名称
        /// </summary>
        public string ItemExtPropName { get; set; }
    }
}
