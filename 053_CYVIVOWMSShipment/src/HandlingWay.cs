using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 处理方式
	/// </summary>
	public enum HandlingWay
	{
        /// <summary>
		/// 忽略
		/// </summary>
		[Label("忽略")]
        Ignore = 0,
        /// <summary>
		/// 强制完成
		/// </summary>
		[Label("强制完成")]
        Force = 1,
        /// <summary>
		/// 已拣先发
		/// </summary>
		[Label("已拣先发")]
        PickedToShip = 2
    }
}
