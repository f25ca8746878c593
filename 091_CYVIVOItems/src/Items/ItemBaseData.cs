using System;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料基础数据（编码、名称、规格、单位）
    /// </summary>
    [Serializable]
    public class ItemBaseData
    {
        /// <summary>
        /// 物料 Id
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 规格型号
        /// </summary>
        public string SpecificationModel { get; set; }

        /// <summary>
        /// 单位 Id
        /// </summary>
        public double UnitId { get; set; }

        /// <summary>
        /// 单位编码
        /// </summary>
        public string UnitCode { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get; set; }
    }
}
