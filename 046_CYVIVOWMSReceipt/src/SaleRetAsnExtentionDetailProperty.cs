/*
 * Declares an extension list property AsnSn on SaleRetAsn, with static accessors to read and write
 * it and a nested config that keeps the list off the table columns.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    [CompiledPropertyDeclarer]
    public class SaleRetAsnExtentionDetailProperty
    {

        public static EntityList<AsnSn> GetAsnSn(SaleRetAsn me)
        {
            return me.GetProperty<EntityList<AsnSn>>(AsnSnProperty);
        }

        public static void SetAsnSn(SaleRetAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }

        /// <summary>
        /// Registered under the name "AsnSn" with an EntityList&lt;AsnSn&gt; value and read and
        /// written through GetAsnSn and SetAsnSn above.
        /// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<SaleRetAsn>.RegisterExtensionList<EntityList<AsnSn>>("AsnSn", typeof(AsnExtentionDetailProperty));

        internal class AsnExtentionDetailPropertyConfig : EntityConfig<SaleRetAsn>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(AsnSnProperty).DontMapColumn();
            }
        }

    }
}
