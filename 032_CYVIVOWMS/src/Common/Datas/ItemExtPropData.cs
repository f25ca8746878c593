using System;

namespace CYVIVO.WMS.Common.Datas
{
    /// <summary>
    /// 单据明细/包件的物料扩展属性汇总
    /// </summary>
    [Serializable]
    public class ItemExtPropData
    {
        /// <summary>
        /// 单据明细Id或包装标签Id
        /// </summary>
        public double Fid { get; set; }
        public double ItemId { get; set; }
        /// <summary>
        /// 属性定义:属性值;... 用于显示
        /// </summary>
        public string PropName { get; set; }
        /// <summary>
        /// 属性定义Id:属性值;... 用于校验
        /// </summary>
        public string DefinitionValue { get; set; }
    }
}
