/*
 * Maps the process occurrence entity to table FMEA_PRO_O_STD and gives every registered property a
 * column. It then sets the four text columns Forecast, Example, CategoriesOfControl and
 * PreventionAndControl to length 3000 and enables phantoms for the entity.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using DataAnnotations = System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
using Newtonsoft.Json.Linq;
namespace CYVIVO.FMEA.Standards.OccurStandards
{
    /// <summary>
    /// 类型ProcessOccurrenceStandard的元数据配置。
    /// </summary>
    internal class ProcessOccurrenceStandardConfig : EntityConfig<ProcessOccurrenceStandard>
    {
    	protected override void ConfigMeta()
		{
            this.Meta.MapTable("FMEA_PRO_O_STD").MapAllProperties();
			// Each override runs after MapAllProperties, so it resizes a column that mapping
			// already created.
			this.Meta.Property(ProcessOccurrenceStandard.ForecastProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(ProcessOccurrenceStandard.ExampleProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(ProcessOccurrenceStandard.CategoriesOfControlProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(ProcessOccurrenceStandard.PreventionAndControlProperty).ColumnMeta.HasLength(3000);
			this.Meta.EnablePhantoms();
		}
    }
}
