/*
 * Maps PartAsn to table Asn with the lengths of its text columns, and leaves its two view flags
 * unmapped. It also declares an extension list property, AsnSn, on PartAsn. That property has its
 * own config, which keeps it out of the columns, and static get and set helpers.
 */
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    class PartAsnConfig : EntityConfig<PartAsn>
    {
        protected override void ConfigMeta()
        {
            // 映射数据表
            Meta.MapTable("Asn").MapAllProperties();
            // Shipper name allows 480 characters and remark allows 4000.
            Meta.Property(BaseAsn.ShipperNameProperty).ColumnMeta.HasLength(480);
            Meta.Property(BaseAsn.RemarkProperty).ColumnMeta.HasLength(4000);
            // HasDetail and HasDelivery are excluded after MapAllProperties, so they have no
            // column.
            Meta.Property(PartAsn.HasDetailProperty).DontMapColumn();
            Meta.Property(PartAsn.HasDeliveryProperty).DontMapColumn();
            // 虚似数据库表
            Meta.EnablePhantoms();
        }
    }
    //仓库WMS多维度订单展开需求
    #region 扩展属性声明
    /// <summary>
    /// PartAsn的扩展属性
    /// </summary>
    [CompiledPropertyDeclarer]
    public class PartAsnExtentionDetailProperty
    {
        /// <summary>
        /// Registered on PartAsn under the name "AsnSn", with typeof(AsnExtentionDetailProperty) as
        /// its declaring type.
        /// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<PartAsn>.RegisterExtensionList<EntityList<AsnSn>>("AsnSn", typeof(AsnExtentionDetailProperty));
        /// <summary>
        /// A second config for PartAsn that only excludes the extension list from columns.
        /// </summary>
        internal class AsnExtentionDetailPropertyConfig : EntityConfig<PartAsn>
        {
            protected override void ConfigMeta()
            {
                Meta.Property(AsnSnProperty).DontMapColumn();
            }
        }

        /// <summary>
        /// Reads the extension value through PartAsn's GetProperty.
        /// </summary>
        public static EntityList<AsnSn> GetAsnSn(PartAsn me)
        {
            return me.GetProperty(AsnSnProperty);
        }
        /// <summary>
        /// Writes through SetProperty, so the framework's property handling applies.
        /// </summary>
        public static void SetAsnSn(PartAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }
    }
    #endregion
}
