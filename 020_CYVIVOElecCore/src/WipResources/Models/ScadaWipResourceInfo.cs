using System;

namespace CYVIVO.Elec.Core.WipResources.Models
{
    /// <summary>
    /// scada传输的生产资源信息
    /// </summary>
    [Serializable]
    public class ScadaWipResourceInfo
    {
        /// <summary>
        /// 生产资源ID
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
        /// 车间
        /// </summary>
        public double WorkShopId { get; set; }

        /// <summary>
        /// 虚拟产线
        /// </summary>
        public bool VirtualLine { get; set; }

        /// <summary>
        /// 组织架构
        /// </summary>
        public int? InvOrgId { get; set; }
    }
}
