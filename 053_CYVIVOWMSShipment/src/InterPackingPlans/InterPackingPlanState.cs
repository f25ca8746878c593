using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.InterPackingPlans
{
	/// <summary>
	/// 国际装箱计划状态
	/// </summary>
	public enum InterPackingPlanState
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
		/// 执行中
		/// </summary>
		[Label("执行中")]
        Execute = 3,
        /// <summary>
		/// 完工
		/// </summary>
		[Label("完工")]
        Finish = 4
    }
}
