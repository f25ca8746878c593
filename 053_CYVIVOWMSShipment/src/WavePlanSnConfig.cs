/*
 * Maps WavePlanSn to table WAVE_PLAN_SN with all properties as columns and enables phantoms;
 * unlike the detail config, it overrides no column lengths.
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
	///Entity WavePlanSn's configuration.
	///</summary>
	class WavePlanSnConfig : EntityConfig<WavePlanSn>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable("WAVE_PLAN_SN").MapAllProperties() ;
            Meta.EnablePhantoms() ;
		}
	}
}
