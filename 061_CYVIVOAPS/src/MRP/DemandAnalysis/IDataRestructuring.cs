namespace CYVIVO.APS.MRP.DemandAnalysis
{
	/// <summary>
	/// 元数据重整接口
	/// </summary>
	public interface IDataRestructuring
	{
		/// <summary>
		/// 单元车间重整
		/// </summary>
		/// <param name="analysiser">分析器</param>
		void RestructuredData(DemandAnalysiser analysiser);

	}
}
