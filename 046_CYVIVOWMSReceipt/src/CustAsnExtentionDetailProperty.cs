/*
 * Attaches an AsnSn entity list to CustAsn as an extension property, with static getter and setter
 * helpers. It also configures the entity metadata so the list is not mapped to a column.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.WMS.Receipt
{
    [CompiledPropertyDeclarer]
    public class CustAsnExtentionDetailProperty
    { 
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<CustAsn>.RegisterExtensionList<EntityList<AsnSn>>(nameof(AsnSn), typeof(AsnExtentionDetailProperty));

        /// <summary>
        /// The helpers read and write the list through the entity's GetProperty and SetProperty,
        /// using the static key above.
        /// </summary>
        public static EntityList<AsnSn> GetAsnSn(CustAsn me)
        {
            return me.GetProperty(AsnSnProperty);
        }

        public static void SetAsnSn(CustAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }
        internal class AsnExtentionDetailPropertyConfig : EntityConfig<CustAsn>
        {
            protected override void ConfigMeta()
            {
                // DontMapColumn keeps this extension list out of CustAsn's column mapping.
                this.Meta.Property(CustAsnExtentionDetailProperty.AsnSnProperty).DontMapColumn();
            }
        }
    }
}
