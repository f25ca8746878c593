using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// All details move stock out of the one WarehouseId set here. Each detail names its own
    /// storer, task, project and target location.
    /// </summary>
    [Serializable]
    public class OnhandAdjustStorerParam
    {
        /// <summary>
        /// 移出仓库id
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 明细
        /// </summary>
        public List<OnhandAdjustStorerParamDetail> OnhandAdjustStorerParamDetails { get; set; }
    }

    /// <summary>
    /// 库存转移明细
    /// </summary>
    [Serializable]
    public class OnhandAdjustStorerParamDetail
    {
        /// <summary>
        ///  出的货主代码
        /// </summary>
        public string StorerCode { get; set; }
        /// <summary>
        /// 出的任务号
        /// </summary>
        public string TaskNo { get; set; }
        /// <summary>
        /// 出的项目号
        /// </summary>
        public string ProjectNo { get; set; }
        /// <summary>
        /// 目的库位
        /// </summary>
        public double TargetLocationId { get; set; }
        /// <summary>
        /// 物料id
        /// </summary>
        public double ItemId { get; set; }
        /// <summary>
        /// lot
        /// </summary>
        public string LotCode { get; set; }
        /// <summary>
        /// 调入/调出数量
        /// </summary>
        public decimal? AdjustQty { get; set; }
        /// <summary>
        /// 序列号集合
        /// </summary>
        public List<string> snNoList { get; set; }
    }
}
