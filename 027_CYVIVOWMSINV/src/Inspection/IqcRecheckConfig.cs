/*
 * Maps IqcRecheck onto the IQC_RECHECK table. Every property is mapped first, then the date, batch
 * and attribute flag properties are taken back out so they get no column, and the two item
 * extension property columns are given fixed lengths.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.WMS.INV.Inspection
{
	/// <summary>
	/// 来料复检配置信息...
	/// </summary>
	internal class IqcRecheckConfig : EntityConfig<IqcRecheck>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("IQC_RECHECK").MapAllProperties();
			// These calls come after MapAllProperties, so they override the blanket mapping for
			// each flag property.
			Meta.Property(IqcRecheck.IsProductDateProperty).DontMapColumn();
			Meta.Property(IqcRecheck.IsInvalidDateProperty).DontMapColumn();
			Meta.Property(IqcRecheck.IsCollectDateProperty).DontMapColumn();
			Meta.Property(IqcRecheck.IsProductBatchProperty).DontMapColumn();
			Meta.Property(IqcRecheck.IsBatchArr05Property).DontMapColumn();
			Meta.Property(IqcRecheck.IsBatchArr06Property).DontMapColumn();
			Meta.Property(IqcRecheck.IsBatchArr07Property).DontMapColumn();
			Meta.Property(IqcRecheck.IsBatchArr08Property).DontMapColumn();
			Meta.Property(IqcRecheck.IsBatchArr09Property).DontMapColumn();
			Meta.Property(IqcRecheck.IsBatchArr10Property).DontMapColumn();
			Meta.Property(IqcRecheck.IsBatchArr11Property).DontMapColumn();
			Meta.Property(IqcRecheck.IsBatchArr12Property).DontMapColumn();
			// The lengths are 480 for the extension property and 2000 for its name.
			Meta.Property(IqcRecheck.ItemExtPropProperty).ColumnMeta.HasLength(480);
			Meta.Property(IqcRecheck.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
			Meta.EnablePhantoms();
		}
	}
}
