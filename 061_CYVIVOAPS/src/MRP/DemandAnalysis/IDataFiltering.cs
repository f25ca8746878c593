using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using System.Collections.Generic;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
	/// <summary>
	/// 元数据过滤接口
	/// </summary>
	public interface IDataFiltering
	{
		/// <summary>
		/// 元数据过滤
		/// </summary>
		/// <param name="sourceList">过滤用源数据列表</param>
		/// <param name="whereList">过滤条件列表</param>
		/// <returns>过滤结果数据列表</returns>
		List<BaseData> GetFilteredData(List<BaseData> sourceList, List<AssignWhere> whereList);
	}
}
