/*
 * Switches the INV_ORG_ID column for one entity type: enabling makes the nullable int property
 * serializable for that type, sets "@IsInvOrgIdEnabled" and maps the column, and disabling clears
 * the flag and unmaps it.
 */
using CYVIVO.Common.InvOrg;
using CYVIVO.MetaModel;

namespace CYVIVO
{
    public static class InvOrgEntityMetaExtension
    {
        public static EntityMeta EnableInvOrg(this EntityMeta meta)
        {
            InvOrgIdExtension.INV_ORG_IDProperty.OverrideMeta(meta.EntityType, new Domain.PropertyMetadata<int?>(), m => m.Serializable = true);
            meta.SetExtendedProperty("@IsInvOrgIdEnabled", true);
            // The mapped column is marked not updatable, so the column is left out of updates.
            meta.Property(InvOrgIdExtension.INV_ORG_IDProperty).MapColumn().Update = false;
            return meta;
        }

        public static EntityMeta DisableInvOrg(this EntityMeta meta)
        {
            meta.SetExtendedProperty("@IsInvOrgIdEnabled", false);
            meta.Property(InvOrgIdExtension.INV_ORG_IDProperty).DontMapColumn();
            return meta;
        }
    }
}
