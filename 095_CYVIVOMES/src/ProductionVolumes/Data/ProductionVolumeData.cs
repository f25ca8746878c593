using Newtonsoft.Json;
using CYVIVO.Data;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Items.Items.Enums;

namespace CYVIVO.MES.ProductionVolumes.Data
{
	/// <summary>
	/// 卷箱描述
	/// </summary>
    public class ProductionVolumeData
    {
		/// <summary>
		/// ID
		/// </summary>
        public double Id { get; set; }
		/// <summary>
		/// 前缀
		/// </summary>
        public string Prefix { get; set; }
		/// <summary>
		/// 结束箱卷数量
		/// </summary>
        public decimal EndBoxNum { get; set; }
		/// <summary>
		/// 开始箱卷数量
		/// </summary>
        public decimal StartBoxNum { get; set; }
        /// <summary>
        /// 单箱卷数量
        /// </summary>
        public decimal? SingleBoxQty { get; set; }

        /// <summary>
        /// 草卷类型
        /// </summary>
        public GrassVolumeType GrassVolumeType { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        public string VolumeNo { get; set; }
        /// <summary>
        /// 合并标识
        /// </summary>
        public string MergeVolumeNo { get; set; }

    }

    /// <summary>
    /// 箱/卷报废描述
    /// </summary>
    public class VolumeNoSortieData
    {
        /// <summary>
        /// 卷号
        /// </summary>
        public string VolumeNoSortie { get; set; }
        /// <summary>
        /// 合并编码
        /// </summary>
        public string GroupVolumeNo { get; set; }
        /// <summary>
        /// 合并标识
        /// </summary>
        public bool IsMerge { get; set; }
        /// <summary>
        /// 草卷类型
        /// </summary>
        public GrassVolumeType GrassVolumeType { get; set; }

        /// <summary>
        /// 卷号段
        /// </summary>
        public string VolumeNoSeg { get; set; }

        /// <summary>
        /// 卷号Id
        /// </summary>
        public double VolumeId { get; set; }
        /// <summary>
        /// 单箱卷数量
        /// </summary>
        public decimal? SingleBoxQty { get; set; }

    }
}
