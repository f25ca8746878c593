/*
 * Maps the frequency severity entity to table FMEA_MSR_S_STD and gives every registered property a
 * column. It then sets three text columns to length 3000 and enables phantoms for the entity.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using DataAnnotations = System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
namespace CYVIVO.FMEA.Standards.SeverityStandards
{
    /// <summary>
    /// 类型MsrSeverityStandard的元数据配置。
    /// </summary>
    internal class MsrSeverityStandardConfig : EntityConfig<MsrSeverityStandard>
    {
    	protected override void ConfigMeta()
		{
  			this.Meta.MapTable("FMEA_MSR_S_STD").MapAllProperties();
			this.Meta.Property(MsrSeverityStandard.StandardProperty).ColumnMeta.HasLength(3000);
			// Effect and Example are registered on the base SeverityStandard, so they are
			// referenced through that class while being configured for this entity's table.
			this.Meta.Property(SeverityStandard.EffectProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(SeverityStandard.ExampleProperty).ColumnMeta.HasLength(3000);
			this.Meta.EnablePhantoms();
		}
    }
}
