using System;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.Inventory.Task
{
    /// <summary>
    /// 任务数据（接口返回的任务行）
    /// </summary>
    [Serializable]
    public partial class TaskData
    {
        /// <summary>任务Id</summary>
        public double TaskId { get; set; }

        /// <summary>任务号</summary>
        public string TaskNo { get; set; }

        /// <summary>任务单号</summary>
        public string TaskBillNo { get; set; }

        /// <summary>任务号（库存）</summary>
        public string Task_No { get; set; }

        /// <summary>任务状态</summary>
        public TaskState? TaskState { get; set; }

        /// <summary>任务状态</summary>
        public TaskState? State { get; set; }

        /// <summary>任务状态显示</summary>
        public string StateText { get; set; }

        /// <summary>任务级别</summary>
        public int Level { get; set; }

        /// <summary>任务级别显示</summary>
        public string LevelLabel { get; set; }

        /// <summary>单据Id</summary>
        public double? BillId { get; set; }

        /// <summary>单据号</summary>
        public string BillNo { get; set; }

        /// <summary>单据明细Id</summary>
        public double? BillDtlId { get; set; }

        /// <summary>单据明细行号</summary>
        public string BillDtlLineNo { get; set; }

        /// <summary>二级行号</summary>
        public string SecondBillDtlNo { get; set; }

        /// <summary>物料Id</summary>
        public double? ItemId { get; set; }

        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }

        /// <summary>物料名称</summary>
        public string ItemName { get; set; }

        /// <summary>规格</summary>
        public string Specification { get; set; }

        /// <summary>规格型号</summary>
        public string SpecificationModel { get; set; }

        /// <summary>物料扩展属性</summary>
        public string ItemExtProp { get; set; }

        /// <summary>物料扩展属性名称</summary>
        public string ItemExtPropName { get; set; }

        /// <summary>单位Id</summary>
        public double ItemUnitId { get; set; }

        /// <summary>单位</summary>
        public string ItemUnitName { get; set; }

        /// <summary>单位</summary>
        public string UnitCode { get; set; }

        /// <summary>物料管理员</summary>
        public string ItemManagerName { get; set; }

        /// <summary>质检状态</summary>
        public long ItemQcState { get; set; }

        /// <summary>质检状态显示</summary>
        public string ItemQcStateText { get; set; }

        /// <summary>物料状态</summary>
        public string ItemStateName { get; set; }

        /// <summary>仓库Id</summary>
        public double WarehouseId { get; set; }

        /// <summary>仓库作业模式</summary>
        public string WarehouseWorkingModeText { get; set; }

        /// <summary>储区Id</summary>
        public double StorageAreaId { get; set; }

        /// <summary>储区编码</summary>
        public string StorageAreaCode { get; set; }

        /// <summary>库位Id</summary>
        public double StorageLocationId { get; set; }

        /// <summary>库位编码</summary>
        public string StorageLocationCode { get; set; }

        /// <summary>来源库位</summary>
        public string FromLocCode { get; set; }

        /// <summary>来源容器</summary>
        public string FromLpn { get; set; }

        /// <summary>目标库位</summary>
        public string ToLocCode { get; set; }

        /// <summary>目标容器</summary>
        public string ToLpn { get; set; }

        /// <summary>实际来源库位</summary>
        public string ActualFromLoc { get; set; }

        /// <summary>实际来源容器</summary>
        public string ActualFromLpn { get; set; }

        /// <summary>批次</summary>
        public string Lot { get; set; }

        /// <summary>批次号</summary>
        public string LotCode { get; set; }

        /// <summary>容器号</summary>
        public string Lpn { get; set; }

        /// <summary>序列号</summary>
        public string Sn { get; set; }

        /// <summary>标签号</summary>
        public string LabelNo { get; set; }

        /// <summary>货主编码</summary>
        public string StorerCode { get; set; }

        /// <summary>项目号</summary>
        public string ProjectNo { get; set; }

        /// <summary>库存状态</summary>
        public OnhandState? OnhandState { get; set; }

        /// <summary>库存状态显示</summary>
        public string OnhandStateName { get; set; }

        /// <summary>库存状态显示</summary>
        public string OnhandStateStr { get; set; }

        /// <summary>数量</summary>
        public decimal Qty { get; set; }

        /// <summary>数量单位</summary>
        public string QtyUnit { get; set; }

        /// <summary>任务数量</summary>
        public decimal TaskQty { get; set; }

        /// <summary>建议数量</summary>
        public decimal SuggestQty { get; set; }

        /// <summary>允许出库数量</summary>
        public decimal AllowOutQty { get; set; }

        /// <summary>拣货库存Id</summary>
        public double? PickOnhandId { get; set; }

        /// <summary>包装规则编码</summary>
        public string PackRuleCode { get; set; }

        /// <summary>包装规则名称</summary>
        public string PackRuleName { get; set; }

        /// <summary>是否允许拆分</summary>
        public bool IsAllowSplit { get; set; }

        /// <summary>是否按包装拣货</summary>
        public bool IsPickByPackage { get; set; }

        /// <summary>是否完成任务</summary>
        public bool IsFinishTask { get; set; }

        /// <summary>下发时间</summary>
        public string ReleaseDate { get; set; }

        /// <summary>创建人Id</summary>
        public double CreateBy { get; set; }

        /// <summary>创建人</summary>
        public string CreateByName { get; set; }

        /// <summary>创建时间</summary>
        public DateTime? CreateOn { get; set; }

        /// <summary>创建时间显示</summary>
        public string CreateOnText { get; set; }

        /// <summary>盘点结果</summary>
        public string CountResultTypeText { get; set; }

        /// <summary>新库存扩展属性</summary>
        public string NewInventoryItemExtProp { get; set; }

        /// <summary>新库存扩展属性名称</summary>
        public string NewInventoryItemExtPropName { get; set; }

        /// <summary>新库存库位</summary>
        public string NewInventoryLocationCode { get; set; }
    }

    /// <summary>
    /// 提交任务的数据
    /// </summary>
    [Serializable]
    public class SubmitTaskData
    {
        /// <summary>任务Id</summary>
        public double TaskId { get; set; }

        /// <summary>任务号</summary>
        public string TaskNo { get; set; }

        /// <summary>单据Id</summary>
        public double BillId { get; set; }

        /// <summary>单据明细Id</summary>
        public double BillDtlId { get; set; }

        /// <summary>仓库Id</summary>
        public double WarehouseId { get; set; }

        /// <summary>物料扩展属性</summary>
        public string ItemExtProp { get; set; }

        /// <summary>来源库位Id</summary>
        public double FromStorageLocationId { get; set; }

        /// <summary>来源容器</summary>
        public string FromLpn { get; set; }

        /// <summary>目标库位编码</summary>
        public string ToLocCode { get; set; }

        /// <summary>目标容器</summary>
        public string ToLpn { get; set; }

        /// <summary>数量</summary>
        public decimal Qty { get; set; }
    }
}
