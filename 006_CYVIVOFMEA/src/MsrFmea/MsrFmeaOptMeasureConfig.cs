/*
 * Maps MsrFmeaOptMeasure to table FMEA_MSR_OPT_MSR and maps all of its properties. It then sets
 * both inherited measure text columns to length 3000 and enables phantoms.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.MsrFmea
{
    #region 元数据配置
    internal  class MsrFmeaOptMeasureConfig : EntityConfig<MsrFmeaOptMeasure>
    {
	    protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_MSR_OPT_MSR").MapAllProperties();
			// The prevention and detection properties are declared on OptMeasureCore, so their
			// column lengths are set here through the base class's static properties.
			Meta.Property(OptMeasureCore.PreventMeasureProperty).ColumnMeta.HasLength(3000);
			
			Meta.Property(OptMeasureCore.DetectMeasureProperty).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();
        }
    }
    #endregion

}
