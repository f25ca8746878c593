/*
 * Maps the design occurrence entity to table FMEA_DSN_O_STD and gives every registered property a
 * column. It then sets the Standard, Example and Forecast columns to length 3000 and enables
 * phantoms for the entity.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using DataAnnotations = System.ComponentModel.DataAnnotations;
using CYVIVO.ObjectModel;
using Newtonsoft.Json.Linq;
namespace CYVIVO.FMEA.Standards.OccurStandards
{
    /// <summary>
    /// 类型DesignOccurrenceStandard的元数据配置。
    /// </summary>
    internal class DesignOccurrenceStandardConfig : EntityConfig<DesignOccurrenceStandard>
    {
    	protected override void ConfigMeta()
		{
  			this.Meta.MapTable("FMEA_DSN_O_STD").MapAllProperties();
			// These length settings come after MapAllProperties, so they adjust columns that
			// mapping has already created.
			this.Meta.Property(DesignOccurrenceStandard.StandardProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(DesignOccurrenceStandard.ExampleProperty).ColumnMeta.HasLength(3000);
			this.Meta.Property(DesignOccurrenceStandard.ForecastProperty).ColumnMeta.HasLength(3000);
			this.Meta.EnablePhantoms();
		}
    }
}
