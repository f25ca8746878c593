using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;



namespace CYVIVO.EMS.Fixtures
{
	/// <summary>
	/// 工装维修单状态枚举
	/// </summary>
	public enum FixtureTaskState
	{
        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
		New = 0,
		/// <summary>
		///未处理
		/// </summary>
		[Label("未处理")]
		Unprocessed =10,
		/// <summary>
		///已处理
		/// </summary>
		[Label("已处理")]
		Processed= 20,
		/// <summary>
		///强制关闭
		/// </summary>
		[Label("强制关闭")]
		Closed= 30
	}

	/// <summary>
	/// 工装维修单任务来源枚举
	/// </summary>
	public enum FixtureTaskSource
    {
		/// <summary>
		/// 手工创建
		/// </summary>
		[Label("手工创建")]
		ByHand = 0,               
		
		
	}

	/// <summary>
	/// 工装领用、归还类型枚举
	/// </summary>
	public enum VehicleState
	{
		/// <summary>
		/// 未使用
		/// </summary>
		[Label("未使用")]
		UnUse = 10,
		/// <summary>
		///已使用
		/// </summary>
		[Label("已使用")]
		Used = 20,
		
	}
		
}
