/*
 * Maps NextAddress to table WCS_NEXT_ADDRESS with all properties. It sets each string column to
 * twice the entity's MaxLength (80, 100, 2000, 500) and enables phantoms for the entity.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.WCS.Devices
{
	internal class NextAddressConfig : EntityConfig<NextAddress>
	{
		/// <summary>
		/// 配置元数据
		/// </summary>
		protected override void ConfigMeta()
		{
			base.Meta.MapTable("WCS_NEXT_ADDRESS").MapAllProperties();
			base.Meta.Property(NextAddress.DeviceCodeProperty).ColumnMeta.HasLength(80);
			base.Meta.Property(NextAddress.NextAddrProperty).ColumnMeta.HasLength(100);
			base.Meta.Property(NextAddress.TargetAddrProperty).ColumnMeta.HasLength(2000);
			base.Meta.Property(NextAddress.RemarkProperty).ColumnMeta.HasLength(500);

			base.Meta.EnablePhantoms();
		}
	}
}
