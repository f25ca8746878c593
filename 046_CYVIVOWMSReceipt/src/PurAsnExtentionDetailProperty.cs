/*
 * Declares an extension list property named AsnSn on PurAsn without changing the PurAsn class.
 * Static accessors read and write it, and a nested config keeps it out of the table mapping.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt
{
	/// <summary>
	/// Purasn的扩展信息列表实体类
	/// </summary>
	[CompiledPropertyDeclarer]
	public class PurAsnExtentionDetailProperty
	{
		/// <summary>
		/// 得到扩展属性是实体的实体名称属性的实体对象
		/// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<PurAsn>.RegisterExtensionList<EntityList<AsnSn>>("AsnSn", typeof(AsnExtentionDetailProperty));

        public static EntityList<AsnSn> GetAsnSn(PurAsn me)
        {
            return me.GetProperty(AsnSnProperty);
        }

        public static void SetAsnSn(PurAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }

        internal class AsnExtentionDetailPropertyConfig : EntityConfig<PurAsn>
        {
            protected override void ConfigMeta()
            {
                // The list gets no column, so it is not stored with the PurAsn row.
                this.Meta.Property(AsnSnProperty).DontMapColumn();
            }
        }
	}
}
