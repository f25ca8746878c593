using System;
using CYVIVO.Inventory.Onhands;

namespace CYVIVO.Inventory.TransactionProcessing
{
    /// <summary>
    /// 库存定位的可选维度：货主、项目、任务、LPN、扩展属性、库存状态（为空表示不限）
    /// </summary>
    [Serializable]
    public class InvOptionalParam
    {
        /// <summary>货主</summary>
        public string StorerCode { get; set; }

        /// <summary>项目号</summary>
        public string ProjectNo { get; set; }

        /// <summary>任务号</summary>
        public string TaskNo { get; set; }

        /// <summary>LPN</summary>
        public string Lpn { get; set; }

        /// <summary>物料扩展属性</summary>
        public string ItemExtProp { get; set; }

        /// <summary>物料扩展属性名称</summary>
        public string ItemExtPropName { get; set; }

        /// <summary>定位库存时忽略物料扩展属性</summary>
        public bool IsIgnoreItemExtProp { get; set; }

        /// <summary>库存状态</summary>
        public OnhandState? State { get; set; }
    }
}
