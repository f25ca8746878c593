using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 补货状态
	/// </summary>
	public enum ReplenishState
	{
        /// <summary>
		/// 创建
		/// </summary>
		[Label("创建")]
        Created = 0,
        /// <summary>
		/// 部分分配
		/// </summary>
		[Label("部分分配")]
        PartAlloted = 1,
        /// <summary>
		/// 分配
		/// </summary>
		[Label("分配")]
        Alloted = 2,
        /// <summary>
		/// 执行中
		/// </summary>
		[Label("执行中")]
        Executing = 3,
        /// <summary>
		/// 部分完工
		/// </summary>
		[Label("部分完工")]
        PartFinished = 4,
        /// <summary>
		/// 完工
		/// </summary>
		[Label("完工")]
        Finished = 5,
        /// <summary>
		/// 关闭
		/// </summary>
		[Label("关闭")]
        Closed = 6,
        未下发 = Created, 执行中 = Executing
    }
}
