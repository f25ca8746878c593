using CYVIVO.ObjectModel;

namespace CYVIVO.APS.ProductionOrders
{
	#region 数据来源
	/// <summary>
	/// 数据来源枚举
	/// </summary>
	public enum DataSource
	{
		#region 自建
		/// <summary>
		/// 自建
		/// </summary>
		[Label("自建")]
		SelfCreate = 0,
		#endregion

		#region 导入
		/// <summary>
		/// 导入
		/// </summary>
		[Label("导入")]
		Import = 1,
		#endregion

        #region 补充单
        /// <summary>
        /// 补充单
        /// </summary>
        [Label("补充单")]
        Replenish = 10,
        #endregion

        #region 补投单
        /// <summary>
        /// 补投单
        /// </summary>
        [Label("补投单")]
        WipReplenish = 20,
        #endregion
        [Label("计划")]
        Plan = 30,
        CreateByMySelf = SelfCreate,
    }
		#endregion
	}
