/*
 * Maps MsrDetectionStandard to table FMEA_MSR_D_STD and maps all its properties. It then sets four
 * text columns to length 3000 and calls EnablePhantoms on the metadata.
 */
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.Standards.DetectionStandards
{
	internal class MsrDetectionStandardConfig : EntityConfig<MsrDetectionStandard>
	{
		protected override void ConfigMeta()
		{
			Meta.MapTable(tableName: "FMEA_MSR_D_STD")
				.MapAllProperties();

			Meta.Property(MsrDetectionStandard.MessageResponseEffectivenessProperty)
				.ColumnMeta.HasLength(3000);

			// Example comes from DetectionStandard, so each subclass config sets its length for
			// its own table.
			Meta.Property(DetectionStandard.ExampleProperty)
				.ColumnMeta.HasLength(3000);

			Meta.Property(MsrDetectionStandard.DiagnosePerceptionStandardProperty)
				.ColumnMeta.HasLength(3000);

			Meta.Property(MsrDetectionStandard.SystemHumanStandardProperty)
				.ColumnMeta.HasLength(3000);

			CYVIVO.EntityMetaPhantomExtension.EnablePhantoms(Meta);
		}
	}
}
