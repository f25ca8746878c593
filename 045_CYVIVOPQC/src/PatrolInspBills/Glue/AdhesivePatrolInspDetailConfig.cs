/*
 * Maps the glue patrol inspection detail entity to the PQC_GLUE_PATROL_INSP_DTL table with one
 * column per property, except three joined defect properties and two more excluded with
 * DontMapColumn. It gives LabelNo a 4000-length column and then enables phantoms on the metadata.
 */
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.PQC.PatrolInspBills.Glue
{
    /// <summary>
    /// 背胶巡检明细 EntityConfig
    /// </summary>
    internal class AdhesivePatrolInspDetailConfig : EntityConfig<GluePatrolInspDetail>
    {
        protected override void ConfigMeta() {
            this.Meta.MapTable("PQC_GLUE_PATROL_INSP_DTL").MapAllPropertiesExcept(
                GluePatrolInspDetail.JoinDefectCodesProperty,
                GluePatrolInspDetail.JoinDefectDescriptionProperty,
                GluePatrolInspDetail.JoinDefectCategoryDescProperty);
            this.Meta.Property(GluePatrolInspDetail.LabelNoProperty).ColumnMeta.HasLength(4000);

            this.Meta.Property(GluePatrolInspDetail.JoinDisplayDefectDescProperty).DontMapColumn();
            this.Meta.Property(GluePatrolInspDetail.SeqDontMapProperty).DontMapColumn();

            //启用 Phantom 型
            EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
        }

    }

}
