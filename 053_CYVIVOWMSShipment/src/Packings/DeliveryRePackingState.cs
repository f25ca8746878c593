using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Packings
{
	/// <summary>
	/// 送货装箱申请状态
	/// </summary>
	public enum DeliveryRePackingState
	{
        /// <summary>
		/// 创建
		/// </summary>
		[Label("创建")]
        Create = 0,
        /// <summary>
		/// 已提交
		/// </summary>
		[Label("已提交")]
        Submit = 1,
        /// <summary>
		/// 取消
		/// </summary>
		[Label("取消")]
        Cancel = 2
    }
}
