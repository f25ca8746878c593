using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment
{
	/// <summary>
	/// 打印状态
	/// </summary>
	public enum PrintStatus
	{
        /// <summary>
		/// 未打印
		/// </summary>
		[Label("未打印")]
        ToPrint = 0,
        /// <summary>
		/// 已打印
		/// </summary>
		[Label("已打印")]
        Printed = 1
    }
}
