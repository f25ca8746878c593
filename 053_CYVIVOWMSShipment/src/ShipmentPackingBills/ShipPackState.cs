using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.ShipmentPackingBills
{
	/// <summary>
	/// 状态
	/// </summary>
	public enum ShipPackState
	{
        /// <summary>
		/// 已提交
		/// </summary>
		[Label("已提交")]
        Submit = 0,
        /// <summary>
		/// 取消
		/// </summary>
		[Label("取消")]
        Cancel = 1
    }
}
