/*
 * Attaches the AsnSn serial number list to OtherAsn as an extension list. It provides static get
 * and set helpers and a config that keeps the list off the table.
 */
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Receipt.OtherReceipt;
namespace CYVIVO.WMS.Receipt
{
    [CompiledPropertyDeclarer]
    public class OtherAsnExtentionDetailProperty
    {
        #region 属性
        /// <summary>
        /// 到货序列号
        /// </summary>
        public static readonly ListProperty<EntityList<AsnSn>> AsnSnProperty = P<OtherAsn>.RegisterExtensionList(nameof(AsnSn), typeof(AsnExtentionDetailProperty));
        /// <summary>
        /// These are plain static methods, not extension methods, so they are called with the
        /// OtherAsn passed as an argument.
        /// </summary>
        public static EntityList<AsnSn> GetAsnSn(OtherAsn me)
        {
            return me.GetProperty(AsnSnProperty);
        }
        public static void SetAsnSn(OtherAsn me, EntityList<AsnSn> value)
        {
            me.SetProperty(AsnSnProperty, value);
        }
        #endregion

        internal class AsnExtentionDetailPropertyConfig : EntityConfig<OtherAsn>
        {
            protected override void ConfigMeta()
            {
                this.Meta.Property(AsnSnProperty).ColumnMeta.DontMapColumn();
            }
        }
    }
}
