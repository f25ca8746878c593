using System;

namespace CYVIVO.MES.WIP
{
    /// <summary>
    /// 采集时登记的缺陷
    /// </summary>
    [Serializable]
    public class DefectData
    {
        /// <summary>
        /// 缺陷Id
        /// </summary>
        public double DefectId { get; set; }

        /// <summary>
        /// 缺陷名称
        /// </summary>
        public string DefectName { get; set; }

        /// <summary>
        /// 缺陷分类Id
        /// </summary>
        public double? CategoryId { get; set; }

        /// <summary>
        /// 缺陷分类名称
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public int Qty { get; set; }

        /// <summary>
        /// 位置
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
    }
}
