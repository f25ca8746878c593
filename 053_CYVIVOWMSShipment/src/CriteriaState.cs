namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// 回收规则状态
	/// </summary>
	public enum CriteriaState
	{
        /// <summary>
		/// 可用
		/// </summary>
		[CYVIVO.ObjectModel.Label("可用")]
		[System.ComponentModel.Description("可用")]
        Enable = 1,
        /// <summary>
		/// 禁用
		/// </summary>
		[CYVIVO.ObjectModel.Label("禁用")]
		[System.ComponentModel.Description("禁用")]
        Disable = 0,
    }
}
