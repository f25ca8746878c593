/*
 * Maps the comparison entity to APS_MRP_VERSION_COMPARE, indexes both report id columns that the
 * DAO filters on, and disables data sync and phantoms.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.Kitting.MrpVersionCompares
{
	internal class MrpVersionCompareConfig : EntityConfig<MrpVersionCompare>
	{
		/// <summary>
		/// 实体类的元数据定义
		/// </summary>
		protected override void ConfigMeta()
		{
		Meta
			.MapTable("APS_MRP_VERSION_COMPARE")
			.MapAllProperties();
		    Meta.Property(MrpVersionCompare.PreReportIdProperty).ColumnMeta.HasIndex();
		    Meta.Property(MrpVersionCompare.NextReportIdProperty).ColumnMeta.HasIndex();
			Meta.DisableDataSync();
			Meta.DisablePhantoms();
		}
	}
}
