using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment
{
	/// <summary>
	/// 销售出库序列号模式
	/// </summary>
	public enum SaleOutEnum
	{
        /// <summary>
		/// 序列号记录模式
		/// </summary>
		[Label("序列号记录模式")]
        Record = 0,
        /// <summary>
		/// 序列号校验模式
		/// </summary>
		[Label("序列号校验模式")]
        Check = 10
    }
}
