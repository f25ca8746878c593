using System;
using CYVIVO.Inventory.TransactionProcessing;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存定位参数：库位 + 物料 + 批次号，可选维度见 Param
    /// </summary>
    [Serializable]
    public class OnhandData
    {
        /// <summary>物料Id</summary>
        public double ItemId { get; set; }

        /// <summary>库位Id</summary>
        public double LocationId { get; set; }

        /// <summary>批次号</summary>
        public string LotCode { get; set; }

        /// <summary>可选维度（LPN、货主、项目、任务、状态、扩展属性）</summary>
        public InvOptionalParam Param { get; set; }
    }
}
