using CYVIVO.Common;
using CYVIVO.Data;
using CYVIVO.Domain;

namespace CYVIVO.Dashboard
{
	/// <summary>
	/// 实体数据访问器类。
	/// </summary>
	[DataProvider(typeof(DashboardEntityDataProvider))]
	public class DashboardEntityRepository<T>: EntityRepository<T> where T: Entity
	{
	}
}
