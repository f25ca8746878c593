using System;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Transactions;
using CYVIVO.Items;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 一笔库存交易的采集数据：单据信息、物料、批次、从/到的库存移动及处理选项
    /// </summary>
    [Serializable]
    public partial class InvCollectData
    {
        /// <summary>单据信息</summary>
        public BaseTransactionData baseTransactionData { get; set; }

        /// <summary>物料</summary>
        public Item item { get; set; }

        /// <summary>批次</summary>
        public Lot lot { get; set; }

        /// <summary>库存移动</summary>
        public StockTrans stockTrans { get; set; }

        /// <summary>物料扩展属性</summary>
        public string ItemExtProp { get; set; }

        /// <summary>物料扩展属性名称</summary>
        public string ItemExtPropName { get; set; }

        /// <summary>业务场景</summary>
        public BusinessType BusinessType { get; set; }

        /// <summary>是否校验来源库存状态</summary>
        public bool isValidateState { get; set; } = true;

        /// <summary>来源扣减分配量（拣货出已分配的库存）</summary>
        public bool isFromAllottedQty { get; set; }

        /// <summary>目标增加分配量</summary>
        public bool isToAllottedQty { get; set; }

        /// <summary>收货：只有目标，没有来源</summary>
        public bool isReceive { get; set; }

        /// <summary>不校验来源库存状态为空</summary>
        public bool isNotCheckNone { get; set; }

        /// <summary>定位库存时忽略物料扩展属性</summary>
        public bool IsIgnoreItemExtProp { get; set; }

        /// <summary>是否同步更新垛信息</summary>
        public bool IsUpdatePile { get; set; } = true;
    }
}
