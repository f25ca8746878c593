/*
 * Maps PackingLabelAdjust onto the PACK_LABEL_ADJUST table, sets the widths of the two
 * extension-property columns and keeps the IsBatch and InputType? flag properties out of the
 * table.
 */
using CYVIVO.WMS.Common;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Common
{
	internal class PackingLabelAdjustConfig : EntityConfig<PackingLabelAdjust>
	{
		protected override void ConfigMeta()
		{
			// MapAllProperties must run first, because the lines after it adjust or remove the
			// column mappings it creates.
			Meta.MapTable("PACK_LABEL_ADJUST").MapAllProperties();
			Meta.Property(PackingLabelAdjust.ItemExtPropProperty).ColumnMeta.HasLength(480);
			Meta.Property(PackingLabelAdjust.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
			#region 取消不必要的属性映射
			Meta.Property(PackingLabelAdjust.IsBatchProperty).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsProductDateProperty).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsInvalidDateProperty).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsProductBatchProperty).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsBatchArr05Property).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsBatchArr06Property).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsBatchArr07Property).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsBatchArr08Property).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsBatchArr09Property).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsBatchArr10Property).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsBatchArr11Property).DontMapColumn();
			Meta.Property(PackingLabelAdjust.IsBatchArr12Property).DontMapColumn();
			#endregion
			// Turns on the framework's phantom support for this entity once all column mappings
			// are in place.
			Meta.EnablePhantoms();
		}
	}
}
