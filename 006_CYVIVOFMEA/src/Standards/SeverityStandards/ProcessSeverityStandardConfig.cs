/*
 * Maps the process severity entity to table FMEA_PRO_S_STD and gives every registered property a
 * column. It then sets five text columns to length 3000, three declared on this entity and two
 * inherited, and enables phantoms for the entity.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using DataAnnotations = System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
namespace CYVIVO.FMEA.Standards.SeverityStandards
{
    /// <summary>
    /// 类型ProcessSeverityStandard的元数据配置。
    /// </summary>
    internal class ProcessSeverityStandardConfig : EntityConfig<ProcessSeverityStandard>
    {
    	protected override void ConfigMeta()
		{
  			this.Meta.MapTable("FMEA_PRO_S_STD").MapAllProperties();
			this.Meta.Property(ProcessSeverityStandard.EffectForYourselfFactoryProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(ProcessSeverityStandard.EffectForForwardingFactoryProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(ProcessSeverityStandard.EffectForUserProperty).ColumnMeta.HasLength(3000);
			// Effect and Example are declared on the base SeverityStandard, so this config reaches
			// them through the base class while resizing them on this table.
			this.Meta.Property(SeverityStandard.EffectProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(SeverityStandard.ExampleProperty).ColumnMeta.HasLength(3000);
			this.Meta.EnablePhantoms();
		}

    }
}
