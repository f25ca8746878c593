/*
 * Maps DesignDetectionStandard to table FMEA_DSN_D_STD and maps all its properties. It then sets
 * four text columns to length 3000 before calling EnablePhantoms on the metadata.
 */
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.Standards.DetectionStandards
{
	internal class DesignDetectionStandardConfig : EntityConfig<DesignDetectionStandard>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable(tableName: "FMEA_DSN_D_STD")
				.MapAllProperties();

			Meta.Property(DesignDetectionStandard.DetectAbilityProperty)
				.ColumnMeta.HasLength(3000);

			// Example is declared on DetectionStandard, so its length is set here for this table.
			Meta.Property(DetectionStandard.ExampleProperty)
				.ColumnMeta.HasLength(3000);

			Meta.Property(DesignDetectionStandard.MaturityProperty)
				.ColumnMeta.HasLength(3000);

			Meta.Property(DesignDetectionStandard.ChanceProperty)
				.ColumnMeta.HasLength(3000);

			CYVIVO.EntityMetaPhantomExtension.EnablePhantoms(Meta);
		}
	}
}
