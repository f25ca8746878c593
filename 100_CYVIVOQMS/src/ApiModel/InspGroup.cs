using CYVIVO.Core.Inspections;
using System;

namespace CYVIVO.QMS.ApiModel
{
    /// <summary>
    /// One inspection group, together with its shift time and inspection type.
    /// </summary>
    [Serializable]
    public class InspGroup
    {
        /// <summary>
        /// 质检班组ID
        /// </summary>
        public double Id { get; set; }

        /// <summary>
        /// 质检班组编号
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 质检班组名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 班组班次时间
        /// </summary>
        public DateTime Period { get; set; }

        /// <summary>
        /// 检验类型
        /// </summary>
        public InspectionType InspType { get; set; }
    }
}
