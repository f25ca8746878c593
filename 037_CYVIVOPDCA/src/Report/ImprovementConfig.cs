/*
 * Maps the Improvement entity to the PDCA_IMPROVEMENT table, mapping all its properties to
 * columns, giving six text columns a length of 4000, leaving IsSubmit unmapped, enabling phantoms
 * and indexing the initiate date.
 */
namespace CYVIVO.PDCA.Report
{
    using MetaModel;

    internal class ImprovementConfig : EntityConfig<Improvement>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PDCA_IMPROVEMENT").MapAllProperties();

            Meta.Property(Improvement.CancelReasonProperty).ColumnMeta.HasLength(4000);
            Meta.Property(Improvement.DefectDescriptionProperty).ColumnMeta.HasLength(4000);
            Meta.Property(Improvement.VerifyNoProperty).ColumnMeta.HasLength(4000);
            Meta.Property(Improvement.SummarizeProperty).ColumnMeta.HasLength(4000);
            Meta.Property(Improvement.MeasureVerifiersProperty).ColumnMeta.HasLength(4000);
            Meta.Property(Improvement.BatchNoProperty).ColumnMeta.HasLength(4000);
            // IsSubmit is given no column, so its value is not kept in the table.
            Meta.Property(Improvement.IsSubmitProperty).DontMapColumn();

            Meta.EnablePhantoms();
            Meta.Property(Improvement.InitiateDateProperty).ColumnMeta.HasIndex();
        }
    }
}
