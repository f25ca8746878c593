using System;
using System.Collections.Generic;

namespace CYVIVO.WMS.INV.Interfaces.Datas
{
    /// <summary>
    /// 物料扩展属性：一个属性定义及其全部可选值
    /// </summary>
    [Serializable]
    public class ExtensionData
    {
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }

        /// <summary>
        /// 属性定义名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 属性定义Id
        /// </summary>
        public double id { get; set; }

        /// <summary>
        /// 属性值列表
        /// </summary>
        public List<string> valList { get; set; }
    }
}
