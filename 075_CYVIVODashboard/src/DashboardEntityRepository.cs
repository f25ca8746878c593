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
		/// <summary>
		/// 把新实体的行写入数据库
		/// </summary>
		public virtual void InsertToPersistence(Entity data) => this.Insert(data);
	}
}
