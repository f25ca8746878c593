/*
 * Maps the report entity to the APS_MRP_REPORT table with every property as a column, widens
 * Remark to length 4000 to match its MaxLength attribute, and calls DisablePhantoms.
 */
using CYVIVO.APS.Kitting.MrpAssignProjects;using CYVIVO.APS.Kitting.MrpAssignProjects.Enums; namespace CYVIVO.APS.Kitting.MrpAssignReports {
    using CYVIVO.MetaModel;
    using CYVIVO.Services;

    internal class MrpAssignReportConfig : EntityConfig<MrpAssignReport> {
        protected override void ConfigMeta() {
            this.Meta.MapTable("APS_MRP_REPORT")
                .MapAllProperties();

            this.Meta.Property(MrpAssignReport.RemarkProperty).ColumnMeta
                .HasLength(4000);

            this.Meta.DisablePhantoms();
        }
    }
}
