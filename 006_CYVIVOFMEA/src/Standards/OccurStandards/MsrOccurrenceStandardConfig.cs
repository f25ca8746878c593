/*
 * Maps the frequency occurrence entity to table FMEA_MSR_O_STD and gives every registered property
 * a column. It then sets its three text columns to length 3000 and enables phantoms for the
 * entity.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using DataAnnotations = System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
using Newtonsoft.Json.Linq;
namespace CYVIVO.FMEA.Standards.OccurStandards
{
    /// <summary>
    /// 类型MsrOccurrenceStandard的元数据配置。
    /// </summary>
    internal class MsrOccurrenceStandardConfig : EntityConfig<MsrOccurrenceStandard>
    {
    	protected override void ConfigMeta()
		{
  			this.Meta.MapTable("FMEA_MSR_O_STD").MapAllProperties();
			// These overrides follow MapAllProperties, so they change the length of columns that
			// mapping already produced.
			this.Meta.Property(MsrOccurrenceStandard.EstimatedFrequencyProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(MsrOccurrenceStandard.ExampleProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(MsrOccurrenceStandard.FrequencyStandardProperty).ColumnMeta.HasLength(3000);
			this.Meta.EnablePhantoms();
		}
    }
}
