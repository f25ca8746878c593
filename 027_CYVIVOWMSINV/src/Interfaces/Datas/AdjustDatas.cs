using System.Collections.Generic;
using CYVIVO.Core.Common;
using CYVIVO.Inventory.Onhands;


namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// Stock row for adjustment, extended with state, extension property and two flags that tell
    /// the handheld whether to ask for serials and for a location.
    /// </summary>
    public class AdjustDatas : InventoryData
    {
        /// <summary>
        /// 状态

        /// </summary>
        public string State { get; set; }

        /// <summary>
        /// 扩展属性

        /// </summary>
        public string ExtensionProperty { get; set; }

        /// <summary>
        /// Bool 【是否序列号】

        /// </summary>
        public bool IsSerialNumber { get; set; }
        /// <summary>
        /// Bool 【行数据区域是否需要产生库位】

        /// </summary>
        public bool IsLocation { get; set; }
    }
    /// <summary>
    /// Adjustment results together with the reasons the worker can choose from.
    /// </summary>
    public class AdjustDetailDatas
    {
        /// <summary>
        /// 库存调整结果
        /// </summary>
        public List<AdjustDatas> Results { get; set; }
        /// <summary>
        /// 库存调整的原因
        /// </summary>
        public List<ReasonDatas> AdjustReasons { get; set; }
    }

    /// <summary>
    /// One adjustment against one lot/LPN stock row. The New* fields hold target values for storer,
    /// project, task number and state.
    /// </summary>
    public class SubmitAdjustData
    {
        /// <summary>
        ///  仓库id【库存id对应的 仓库id】
        /// </summary>
        public double WarehouseId { get; set; }

        /// <summary>
        /// 库位批次标签库存I
        /// </summary>
        public double LotLpnOnhandId { get; set; }

        /// <summary>
        /// 调整数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 调整库位
        /// </summary>
        public string LocCode { get; set; }


        /// <summary>
        /// 
        /// 调整LPN
        /// 
        /// </summary>
        public string Lpn { get; set; }
        /// <summary>
        /// 
        /// 调整的原因
        /// 
        /// </summary>
        public double ReasonId { get; set; }

        /// <summary>
        /// 调整的类型

        /// </summary>
        public int OrderType { get; set; }
        /// <summary>
        /// 
        /// 调整目标货主
        /// 
        /// </summary>
        public string NewStorer { get; set; }

        /// <summary>
        /// 
        /// 调整目标项目代码
        /// 
        /// </summary>
        public string NewProjectNo { get; set; }
        /// <summary>
        /// 
        /// 调整目标任务号
        /// 
        /// </summary>
        public string NewTaskNo { get; set; }
        /// <summary>
        /// 
        /// 调整目标状态
        /// 
        /// </summary>
        public int NewState { get; set; }
        /// <summary>
        /// 
        /// 调整备注
        /// 
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 扫描的序列号
        /// </summary>
        public List<string> BarcodeList { get; set; }
        /// <summary>
        /// 增补由于pda输入数量大于库存序列号数量的序列号
        /// </summary>
        public List<string> LowSnList { get; set; }
        /// <summary>
        /// 调整来源
        /// </summary>
        public CYVIVO.Inventory.Task.SourceType? sourceType { get; set; }
    }
}
