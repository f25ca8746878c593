/*
 * Adds a list of AsnSn records to FinAsn as an extension property named AsnSn. Static get and set
 * helpers read and write it through the entity's property accessors. A nested config keeps the
 * list out of the FinAsn column mapping.
 */
using CYVIVO.WMS.Receipt;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.WMS.Receipt
{
    [CompiledPropertyDeclarer]
    public class FinAsnExtentionDetailProperty
    {
        #region 序列号
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<FinAsn>.RegisterExtensionList<EntityList<AsnSn>>("AsnSn", typeof(AsnExtentionDetailProperty));
        public static EntityList<AsnSn> GetAsnSn(FinAsn me)
        {
            return me.GetProperty(AsnSnProperty);
        }
        public static void SetAsnSn(FinAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }
        #endregion

        internal class AsnExtentionDetailPropertyConfig : EntityConfig<FinAsn>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(FinAsnExtentionDetailProperty.AsnSnProperty).DontMapColumn();
            }
        }
    }
}
