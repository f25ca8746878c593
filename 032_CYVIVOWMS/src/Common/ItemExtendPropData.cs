using System;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 物料的一个扩展属性值（存储形式与显示形式）
    /// </summary>
    [Serializable]
    public class ItemExtendPropData
    {
        /// <summary>物料Id</summary>
        public double ItemId { get; set; }

        /// <summary>扩展属性（定义Id:值）</summary>
        public string ItemExtProp { get; set; }

        /// <summary>扩展属性名称（定义名称:值）</summary>
        public string ItemExtPropName { get; set; }
    }
}
