/*
 * Adds AsnSn to CostCenterAsn as an extension list property, with static accessors and a nested
 * config that keeps it out of the table columns.
 */
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
    [CompiledPropertyDeclarer]
    public class CostCenterAsnExtentionDetailProperty
    {
         /// <summary>
        /// AsnSn
        /// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<CostCenterAsn>.RegisterExtensionList<EntityList<AsnSn>>("AsnSn", typeof(AsnExtentionDetailProperty));
        /// <summary>
        /// AsnSn is not a member of CostCenterAsn, so callers read and write it through these
        /// static helpers, which take the entity as me.
        /// </summary>
        public static EntityList<AsnSn> GetAsnSn(CostCenterAsn me)
        {
            return me.GetProperty(AsnSnProperty);
        }
        public static void SetAsnSn(CostCenterAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }

        /// <summary>
        /// Asn扩展明细属性映射配置
        /// </summary>
        internal class AsnExtentionDetailPropertyConfig : EntityConfig<CostCenterAsn>
        {
            /// <summary>
            /// 元数据配置
            /// </summary>
            protected override void ConfigMeta()
            {
                // AsnSn holds a list of child entities, so it is kept out of the column mapping.
                Meta.Property(AsnSnProperty).DontMapColumn();
            }
        }
    }
}
