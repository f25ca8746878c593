using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandAnalysis.Base;
using System.Collections.Generic;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
	/// <summary>
	/// 元数据显示用分派接口
	/// </summary>
	public interface IDataSupplying
	{
		/// <summary>
		/// 元数据显示用分派接口方法
		/// </summary>
		/// <param name="demandData">分派需求数据</param>
		/// <param name="supplyDataList">分派用供应数据列表</param>
		/// <param name="analysiser">需求分析器</param>
		/// <returns></returns>
		List<BaseDataRelation> GetSuppliedData(DemandData demandData, List<SupplyData> supplyDataList, DemandAnalysiser analysiser);

	}
}
