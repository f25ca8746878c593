using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandAnalysis.Base;
using System.Collections.Generic;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
	/// <summary>
	/// 元数据扩张接口
	/// </summary>
	public interface IDataExpanding
	{

		/// <summary>
		/// 元数据扩张接口方法
		/// </summary>
		/// <param name="dataRelationList">分派结果列表</param>
		/// <param name="analysiser">分派用需求分析器</param>
		/// <returns>数据扩张结果</returns>
		List<DemandData> GetExpandedData(List<BaseDataRelation> dataRelationList,
										DemandAnalysiser analysiser);
	}
}
