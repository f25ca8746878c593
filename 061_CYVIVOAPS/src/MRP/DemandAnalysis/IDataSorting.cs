using CYVIVO.APS.Common.MrpDatas;
using CYVIVO.APS.MRP.DemandAssignPrograms;
using System.Collections.Generic;

namespace CYVIVO.APS.MRP.DemandAnalysis
{
	/// <summary>
	/// 数据排序接口
	/// </summary>
	public interface IDataSorting
	{
		/// <summary>
		/// 包含供应数据的数据排序方法
		/// </summary>
		/// <param name="sourceData">待排源数据</param>
		/// <param name="sortList">排序用排序条件列表</param>
		/// <returns></returns>
		List<BaseData> GetSortedData(List<BaseData> sourceData, List<AssignSort> sortList);

	}
}
