/*
 * Maps layout revisions to the RPTS_LAYOUT_REVISION table, widens the Comment and FilePath columns
 * to 2000, enables phantoms and opts out of inventory-organization scoping.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ReportServerCore.Documents
{
    class LayoutRevisionConfig : EntityConfig<LayoutRevision>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("RPTS_LAYOUT_REVISION").MapAllProperties();
            Meta.Property(LayoutRevision.CommentProperty).ColumnMeta.HasLength(2000);
            Meta.Property(LayoutRevision.FilePathProperty).ColumnMeta.HasLength(2000);

            this.Meta.EnablePhantoms();

            this.Meta.DisableInvOrg();
        }
    }
}
