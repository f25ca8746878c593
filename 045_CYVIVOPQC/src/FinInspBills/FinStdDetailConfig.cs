/*
 * Maps FinStdDetail to table PQC_FIN_STD_DTL, leaving out its three Join properties, and fixes the
 * column lengths of its long text fields.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.PQC.FinInspBills
{
    class FinStdDetailConfig : EntityConfig<FinStdDetail>
    {
        protected override void ConfigMeta()
        {
            // The three excluded descriptors get no column in this table, so their values are not
            // stored through this mapping.
            Meta.MapTable("PQC_FIN_STD_DTL").MapAllPropertiesExcept(FinStdDetail.JoinDefectCodesProperty, FinStdDetail.JoinDefectCodeDescriptionsProperty, FinStdDetail.JoinCheckValuessProperty);
            Meta.DisablePhantoms();

            //设置字段长度
            var DefectDescriptionColumnMeta = Meta.Property(FinStdDetail.DefectDescriptionProperty).ColumnMeta;
            DefectDescriptionColumnMeta.HasLength(2000);
            var RemarkColumnMeta = Meta.Property(FinStdDetail.RemarkProperty).ColumnMeta;
            RemarkColumnMeta.HasLength(400);
            var InspectionBasisColumnMeta = Meta.Property(FinStdDetail.InspectionBasisProperty).ColumnMeta;
            InspectionBasisColumnMeta.HasLength(2000);
            var TechnicalRequirementsColumnMeta = Meta.Property(FinStdDetail.TechnicalRequirementsProperty).ColumnMeta;
            TechnicalRequirementsColumnMeta.HasLength(2000);
            var DefectCodesColumnMeta = Meta.Property(FinStdDetail.DefectCodesProperty).ColumnMeta;
            DefectCodesColumnMeta.HasLength(4000);
        }
    }
}
