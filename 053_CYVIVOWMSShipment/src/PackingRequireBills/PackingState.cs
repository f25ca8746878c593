using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
	/// <summary>
	/// 装箱状态
	/// </summary>
	public enum PackingState
	{
        /// <summary>
		/// 创建
		/// </summary>
		[Label("创建")]
        Create = 0,
        /// <summary>
		/// 审核
		/// </summary>
		[Label("审核")]
        Audit = 1,
        /// <summary>
		/// 已生成
		/// </summary>
		[Label("已生成")]
        Generate = 2,
        /// <summary>
		/// 绑定中
		/// </summary>
		[Label("绑定中")]
        Binding = 3,
        /// <summary>
		/// 绑定确认
		/// </summary>
		[Label("绑定确认")]
        BindConfirm = 4,
        /// <summary>
		/// 已完成
		/// </summary>
		[Label("已完成")]
        Finish = 5,
        Created = Create
    }
}
