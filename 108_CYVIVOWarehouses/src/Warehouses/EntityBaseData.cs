using System;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 实体的基本数据：Id、编码、名称
    /// </summary>
    [Serializable]
    public class EntityBaseData
    {
        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
    }
}
