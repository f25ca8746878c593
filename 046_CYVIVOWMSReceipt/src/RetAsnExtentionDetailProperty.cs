/*
 * Attaches a list of serial-number rows (AsnSn) to RetAsn as an extension property without
 * changing RetAsn itself. GetAsnSn and SetAsnSn read and write it through the entity's property
 * store, and the nested config marks it as having no table column.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    [CompiledPropertyDeclarer]
    public class RetAsnExtentionDetailProperty
    {
        /// <summary>
        /// 序列号
        /// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty =
            P<RetAsn>.RegisterExtensionList<EntityList<AsnSn>>("AsnSn", typeof(AsnExtentionDetailProperty));
        public static EntityList<AsnSn> GetAsnSn(RetAsn me)
        {
            return me.GetProperty(AsnSnProperty);
        }

        public static void SetAsnSn(RetAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }

        /// <summary>
        /// 实现类
        /// </summary>
        internal class AsnExtentionDetailPropertyConfig : EntityConfig<RetAsn>
        {
            protected override void ConfigMeta()
            {
                this.Meta.Property(RetAsnExtentionDetailProperty.AsnSnProperty).DontMapColumn();
            }
        }
    }
}
