using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Commom;
using CYVIVO.WMS.INV.Count;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 盘点任务组数据
    /// </summary>
    public partial class TaskGroupData
    {
        /// <summary>
        /// 任务组ID
        /// </summary>
        public double TaskGroupId { get; set; }
        /// <summary>
        /// 任务组编号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 发布日期
        /// </summary>
        public string ReleasDate { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 盘点类型
        /// </summary>
        public OrderType CountTypeValue { get; set; }
        /// <summary>
        /// 盘点类型中文
        /// </summary>
        public string CountType { get; set; }
        /// <summary>
        /// 盘点维度
        /// </summary>
        public CountDimension CountDimensionValue { get; set; }
        /// <summary>
        /// 盘点维度中文
        /// </summary>
        public string CountDimension { get; set; }
        /// <summary>
        /// 储区编码
        /// </summary>
        public string AreaCode { get; set; }
        /// <summary>
        /// 储区ID
        /// </summary>
        public double? AreaId { get; set; }
        /// <summary>
        /// 储位编码
        /// </summary>
        public string LocCode { get; set; }
        /// <summary>
        /// 储位id
        /// </summary>
        public double? LocId { get; set; }
        /// <summary>
        /// 已盘数量
        /// </summary>
        public decimal? CountQty { get; set; }
        /// <summary>
        /// 未盘数量
        /// </summary>
        public decimal? NoCountQty { get; set; }
        /// <summary>
        /// 已经复盘的数量
        /// </summary>
        public decimal SecondCountQty { get; set; }
        /// <summary>
        /// 是否有未复盘的数量
        /// </summary>
        public decimal HasSecondCountQty { get; set; }
        /// <summary>
        /// 让步数量
        /// </summary>
        public decimal? TaskActualQty { get; set; }
        /// <summary>
        /// 还剩余的复盘数量
        /// </summary>
        public decimal UnSecondCountQty { get; set; }
        /// <summary>
        /// 是否强制扫码确认
        /// </summary>
        public bool IsForceScan { get; set; }
        /// <summary>
        /// 是否要确认数量
        /// </summary>
        public bool IsConfirmQty { get; set; }
        /// <summary>
        /// 关联库存查询的仓库id
        /// </summary>
        public double? TaskGroupWhId { get; set; }
        /// <summary>
        /// 关联库存查询的仓库编码
        /// </summary>
        public string TaskGroupWhCode { get; set; }
        /// <summary>
        /// 盘点任务组是否完成
        /// </summary>
        public bool IsGroupFinish { get; set; }

    }
}
