/*
 * Maps the PMaterialInspection entity onto the QMS_PMaterial_Inspection table: all properties are
 * mapped first, then one is excluded from storage, seven text properties are mapped as columns
 * with a length of 2000, and phantoms are enabled.
 */
using System.Linq.Expressions;

using CYVIVO;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.PMaterialInspections
{
    internal class PMaterialInspectionConfig : EntityConfig<PMaterialInspection>
    {
        protected override void ConfigMeta()
        {
            // 表映射
            Meta.MapTable("QMS_PMaterial_Inspection")
                .MapAllProperties();

            // AdhesiveStandard gets no column, so this table does not store it.
            Meta.Property(PMaterialInspection.AdhesiveStandardProperty)
                .DontMapColumn();

            // Each of the seven properties from here to Remark is mapped with the same length of
            // 2000.
            Meta.Property(PMaterialInspection.TechnicalRequirementsProperty)
                .MapColumn()
                .HasLength(2000);

            Meta.Property(PMaterialInspection.JoinCategoryDescriptionsProperty)
                .MapColumn()
                .HasLength(2000);

            Meta.Property(PMaterialInspection.JoinDefectCodeDescriptionsProperty)
                .MapColumn()
                .HasLength(2000);

            Meta.Property(PMaterialInspection.JoinDefectCodesProperty)
                .MapColumn()
                .HasLength(2000);
          
            Meta.Property(PMaterialInspection.DefectCodesProperty)
                .MapColumn()
                .HasLength(2000);

            Meta.Property(PMaterialInspection.DefectDescriptionProperty)
                .MapColumn()
                .HasLength(2000);

            Meta.Property(PMaterialInspection.RemarkProperty)
                .MapColumn()
                .HasLength(2000);

            // Phantoms are enabled once the table and column mappings are done.
            Meta.EnablePhantoms();
        }
    }
}
