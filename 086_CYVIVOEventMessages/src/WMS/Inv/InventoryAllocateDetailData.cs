using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.EventMessages.WMS.Inv
{
    /// <summary>
    /// Detail line of a stock transfer. AvailableQty and AssignQty are nullable, so null, meaning
    /// not yet entered, differs from 0. The Source and Target location and LPN pairs describe the
    /// move out of one place and into another. Ids are strings here, so convert before matching
    /// them against double-keyed models. FinishDate stays null until the line is done, and
    /// FinishByName is only meaningful once it is set.
    /// </summary>
    public class InventoryAllocateDetailData
    {
        #region 公共字段
        /// <summary>
        /// 行号
        /// </summary>
        public string LineNo { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string AllocateState { get; set; }

        /// <summary>
        /// ERP转出仓库
        /// </summary>
        public string SourceErpWarehouse { get; set; }

        /// <summary>
        /// ERP转入仓库
        /// </summary>
        public string ToErpWarehouse { get; set; }

        /// <summary>
        /// 物料负责人
        /// </summary>
        public string ItemManagerName { get; set; }

        /// <summary>
        /// 物料Id
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 配置物料描述
        /// </summary>
        public string ItemExtPropName { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string ItemSpecificationModel { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string ItemUnitName { get; set; }

        /// <summary>
        /// 批次
        /// </summary>
        public string LotId { get; set; }

        /// <summary>
        /// 生产批号
        /// </summary>
        public string LotAtt08 { get; set; }

        /// <summary>
        /// 属性1
        /// </summary>
        public string LotAtt01 { get; set; }

        /// <summary>
        /// 属性2
        /// </summary>
        public string LotAtt02 { get; set; }

        /// <summary>
        /// 属性4
        /// </summary>
        public string LotAtt04 { get; set; }

        /// <summary>
        /// 出库库位Id
        /// </summary>
        public string SourceStorageLocationId { get; set; }

        /// <summary>
        /// 出库LPN
        /// </summary>
        public string Lpn { get; set; }

        /// <summary>
        /// 可用/指定数量
        /// </summary>
        public decimal? AvailableQty { get; set; }

        /// <summary>
        /// 目的库位Id
        /// </summary>
        public string TargetLocationId { get; set; }

        /// <summary>
        /// 目的LPN
        /// </summary>
        public string TargetLpn { get; set; }

        /// <summary>
        /// 配送数量
        /// </summary>
        public decimal? AssignQty { get; set; }

        /// <summary>
        /// 是否未确认分配
        /// </summary>
        public bool IsUnconfirmAssigning { get; set; }

        /// <summary>
        /// 货主对象
        /// </summary>
        public string StorerCode { get; set; }

        /// <summary>
        /// 项目号
        /// </summary>
        public string ProjectNo { get; set; }

        /// <summary>
        /// 作业任务
        /// </summary>
        public string TaskNo { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string OnhandState { get; set; }

        /// <summary>
        /// 完成人
        /// </summary>
        public string FinishByName { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? FinishDate { get; set; }

        /// <summary>
        /// sap凭证号
        /// </summary>
        public string SapVoucher { get; set; }

        /// <summary>
        /// 结案
        /// </summary>
        public bool IsClosingTask { get; set; }

        /// <summary>
        /// 是否型架备料
        /// </summary>
        public bool IsCarrying { get; set; }
        #endregion
    }
}
