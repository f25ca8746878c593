using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 盘点任务数据
    /// </summary>
    public class CountTaskData: TaskData
    {

        /// <summary>
        /// Backing fields, so that the getters below can return "*" when the value is null or
        /// empty.
        /// </summary>
        private string storerCode;
        private string projectNo;
        /// <summary>
        /// 移转储区
        /// </summary>
        public string FromAreaCode { get; set; }
        /// <summary>
        /// 货主编码
        /// </summary>
        public string StorerCode { get { return storerCode.IsNullOrEmpty() ? "*" : storerCode; } set { storerCode = value; } }
        /// <summary>
        /// 项目代码
        /// </summary>
        public string ProjectNo { get { return projectNo.IsNullOrEmpty() ? "*" : projectNo; } set { projectNo = value; } }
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
        /// 是否强制扫码执行
        /// </summary>
        public bool IsForceScan { get; set; }
        /// <summary>
        /// 是否确认数量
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

    }
}
