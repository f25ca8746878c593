using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	/// <summary>
	/// 箱状态
	/// </summary>
	public enum BoxState
	{
        /// <summary>
		/// 未使用
		/// </summary>
		[Label("未使用")]
        NotUsed = 0,
        /// <summary>
		/// 使用中
		/// </summary>
		[Label("使用中")]
        Using = 1,
        /// <summary>
		/// 已使用
		/// </summary>
		[Label("已使用")]
        Finish = 2,
        UnUsed = NotUsed,
        Ready = Using
    }
}
