using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment.WorkFeedSO
{
	/// <summary>
	/// 接收状态
	/// </summary>
	public enum ReceiveState
	{
        /// <summary>
		/// 待接收
		/// </summary>
		[Label("待接收")]
        ToReceive = 0,
        /// <summary>
		/// 部分接收
		/// </summary>
		[Label("部分接收")]
        PartReceive = 1,
        /// <summary>
		/// 已接收
		/// </summary>
		[Label("已接收")]
        Received = 2
    }
}
