using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment.Configs
{
	/// <summary>
	/// 参照销售单类型
	/// </summary>
	public enum ReferceSaleType
	{
        /// <summary>
		/// 国内
		/// </summary>
		[Label("国内")]
        InCn = 0,
        /// <summary>
		/// 国际
		/// </summary>
		[Label("国际")]
        OutCn = 1,
        /// <summary>
		/// 两者
		/// </summary>
		[Label("两者")]
        Between = 2,
        Domestic = InCn
    }
}
