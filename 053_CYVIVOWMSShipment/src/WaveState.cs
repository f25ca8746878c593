using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 波次状态
	/// </summary>
	public enum WaveState
	{
        /// <summary>
		/// 创建
		/// </summary>
		[Label("创建")]
        Created = 0,
        /// <summary>
		/// 审核
		/// </summary>
		[Label("审核")]
        Audited = 1,
        /// <summary>
		/// 分配
		/// </summary>
		[Label("分配")]
        Allot = 2,
        /// <summary>
		/// 部分批拣
		/// </summary>
		[Label("部分批拣")]
        PartPicking = 3,
        /// <summary>
		/// 已批拣
		/// </summary>
		[Label("已批拣")]
        Picked = 4,
        /// <summary>
		/// 部分播种
		/// </summary>
		[Label("部分播种")]
        PartSowing = 5,
        /// <summary>
		/// 已播种
		/// </summary>
		[Label("已播种")]
        Sowed = 6,
        /// <summary>
		/// 关闭
		/// </summary>
		[Label("关闭")]
        Close = 7,
        /// <summary>
		/// 完工
		/// </summary>
		[Label("完工")]
        Finish = 8,
        /// <summary>
		/// 部分分配
		/// </summary>
		[Label("部分分配")]
        PartAllot = 9,
        /// <summary>
		/// 外部计划
		/// </summary>
		[Label("外部计划")]
        OutPlaned = 10,
        /// <summary>
		/// 取消
		/// </summary>
		[Label("取消")]
        Cancel = 11
    }
}
