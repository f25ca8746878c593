using System;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存扫描查询关键字：库位/LPN/物料/批次等，为空不限
    /// </summary>
    [Serializable]
    public class BaseKeywordData
    {
        /// <summary>库位编码</summary>
        public string LocationCode { get; set; }

        /// <summary>LPN</summary>
        public string LpnCode { get; set; }

        /// <summary>物料编码</summary>
        public string ItemCode { get; set; }

        /// <summary>物料扩展属性名称</summary>
        public string ItemExtPropName { get; set; }

        /// <summary>批次号</summary>
        public string LotCode { get; set; }

        /// <summary>货主</summary>
        public string StorerCode { get; set; }

        /// <summary>项目号</summary>
        public string ProjectNo { get; set; }

        /// <summary>任务号</summary>
        public string TaskNo { get; set; }

        /// <summary>库存状态</summary>
        public OnhandState? State { get; set; }
    }
}
