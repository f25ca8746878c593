using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货明细
    /// </summary>
    public partial class AsnDeliveryDetail : BaseAsnDeliveryDetail
    {

        /// <summary>
        /// ASN 信息主ID 引用属性
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<AsnDeliveryDetail>.RegisterRefId(e => e.AsnId, ReferenceType.ParentChild);

        /// <summary>
        /// 状态
        /// </summary>
        public AsnState AsnState
        {
            // Read-only view of the parent notice's state; it follows the Asn reference and is
            // never set on this line.
            get { return GetProperty(AsnStateProperty); }
        }

        /// <summary>
        /// 备货进度
        /// </summary>
        public GoodsPrepareState? AsnPrepareState
        {
            // Nullable because the parent notice's preparation progress may be unset; a null here
            // is passed through as is.
            get { return GetProperty(AsnPrepareStateProperty); }
        }

        /// <summary>
        /// Asn单号
        /// </summary>
        public string AsnNo
        {
            // Mirrors the parent notice's number for display; changing it requires changing the
            // notice itself.
            get { return GetProperty(AsnNoProperty); }
        }

    }

    internal class AsnDeliveryDetailConfig : EntityConfig<AsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            // All properties, the view ones included, are mapped to the line's own table.
            Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            // The entry note column is widened to 2000 characters; longer notes exceed the column.
            Meta.Property(BaseAsnDeliveryDetail.FEntryNoteProperty).ColumnMeta.HasLength(2000);
            // Phantom support is switched on for this entity.
            Meta.EnablePhantoms();
        }
    }
}
