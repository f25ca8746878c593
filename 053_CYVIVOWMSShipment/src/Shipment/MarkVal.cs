using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment
{
	/// <summary>
	/// 标记值
	/// </summary>
	public enum MarkVal
	{
        /// <summary>
		/// 标准
		/// </summary>
		[Label("标准")]
        Standard = 0,
        /// <summary>
		/// 套件
		/// </summary>
		[Label("套件")]
        Suite = 1,
        Full = Standard, Part = Suite
    }
}
