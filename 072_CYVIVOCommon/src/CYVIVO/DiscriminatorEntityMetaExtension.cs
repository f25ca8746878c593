/*
 * Switches discriminator support for one entity type: enabling makes the discriminator property
 * serializable for that type and maps its column, and disabling unmaps it. Both return the meta
 * for chaining.
 */
using CYVIVO.Common.Discriminator;
using CYVIVO.MetaModel;

namespace CYVIVO
{
    public static class DiscriminatorEntityMetaExtension
    {
        public static EntityMeta EnableDiscriminator(this EntityMeta meta, string discriminator)
        {
            DiscriminatorExtension.DiscriminatorProperty.OverrideMeta(meta.EntityType, new Domain.PropertyMetadata<string>(), m => m.Serializable = true);
            // The discriminator value itself is stored as the extended property keyed by the
            // property's name, so disabling writes null under that same key.
            meta.SetExtendedProperty(DiscriminatorExtension.DiscriminatorProperty.Name, discriminator);
            meta.Property(DiscriminatorExtension.DiscriminatorProperty).MapColumn();
            return meta;
        }

        public static EntityMeta DisableDiscriminator(this EntityMeta meta)
        {
            meta.SetExtendedProperty(DiscriminatorExtension.DiscriminatorProperty.Name, null);
            meta.Property(DiscriminatorExtension.DiscriminatorProperty).DontMapColumn();
            return meta;
        }
    }
}
