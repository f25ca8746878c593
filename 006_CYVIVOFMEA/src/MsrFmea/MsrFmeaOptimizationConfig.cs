/*
 * Maps MsrFmeaOptimization to table FMEA_MSR_OPT and maps all of its properties. It then sets the
 * inherited evidence and remark columns to length 3000 and enables phantoms.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.FMEA.Core.OptimizationCore;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.MsrFmea
{
    #region 元数据配置
    internal  class MsrFmeaOptimizationConfig : EntityConfig<MsrFmeaOptimization>
    {
	    protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_MSR_OPT").MapAllProperties();
			// Evidence and Remark are declared on OptimizationCore, so their column lengths are
			// set here through the base class's static properties.
			Meta.Property(OptimizationCore.EvidenceProperty).ColumnMeta.HasLength(3000);
			
			Meta.Property(OptimizationCore.RemarkProperty).ColumnMeta.HasLength(3000);
            Meta.EnablePhantoms();
        }
    }
    #endregion

}
