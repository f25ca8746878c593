/*
 * Maps ProcessDetectionStandard to table FMEA_PRO_D_STD and maps all its properties. It then sets
 * four text columns to length 3000 and calls EnablePhantoms on the metadata.
 */
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.Standards.DetectionStandards
{
	internal class ProcessDetectionStandardConfig : EntityConfig<ProcessDetectionStandard>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable(tableName: "FMEA_PRO_D_STD")
				.MapAllProperties();

			Meta.Property(ProcessDetectionStandard.DetectAbilityProperty)
				.ColumnMeta.HasLength(3000);

			// Example is declared on DetectionStandard, so its length is set again here for this
			// table.
			Meta.Property(DetectionStandard.ExampleProperty)
				.ColumnMeta.HasLength(3000);

			Meta.Property(ProcessDetectionStandard.MaturityProperty)
				.ColumnMeta.HasLength(3000);

			Meta.Property(ProcessDetectionStandard.ChanceProperty)
				.ColumnMeta.HasLength(3000);

			CYVIVO.EntityMetaPhantomExtension.EnablePhantoms(Meta);
		}
	}
}
