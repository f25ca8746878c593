/*
 * Maps WavePlanDetail to table WAVE_PLAN_DTL with every property as a column. After that mapping,
 * it sets the two item-extension column lengths to 480 and 2000, then turns on phantoms.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using System.ComponentModel.DataAnnotations;
using System.CodeDom.Compiler;

namespace CYVIVO.WMS.Shipment
{
	///<summary>
	///Entity WavePlanDetail's configuration.
	///</summary>
	class WavePlanDetailConfig : EntityConfig<WavePlanDetail>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("WAVE_PLAN_DTL").MapAllProperties();
            Meta.Property(WavePlanDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(WavePlanDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            Meta.EnablePhantoms();
		}
	}
}
