/*
 * Maps the online record entity to table EMS_ONLINE_RECORD with all of its properties mapped, and
 * enables phantoms for it.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees.Enums;

namespace CYVIVO.Resources.Employees
{
	/// <summary>
	/// 员工上下线记录
	/// </summary>
	internal class EmployeeOnlineRecordConfig : EntityConfig<EmployeeOnlineRecord>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("EMS_ONLINE_RECORD").MapAllProperties();
			
			Meta.EnablePhantoms();
		}
	}
}
