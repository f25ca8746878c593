using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO;
using CYVIVO.ServiceInterfaces;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("送货明细")]
    public class AsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        /// <summary>
        /// ASN 信息主ID
        /// </summary>
        public double AsnId
        {
            // The reference id is read back as a double, so the stored id of the parent notice
            // must fit a double without loss.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// ASN 信息主ID 引用属性
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<AsnDeliveryDetail>.RegisterRefId(e => e.AsnId, ReferenceType.ParentChild);

        /// <summary>
        /// ASN 信息 对象引用
        /// </summary>
        public Asn Asn
        {
            get { return GetRefEntity<Asn>(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// ASN 信息 对象引用 引用属性
        /// </summary>
        public static readonly RefEntityProperty<Asn> AsnProperty = P<AsnDeliveryDetail>.RegisterRef(e => e.Asn, AsnIdProperty);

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
        /// 状态 属性
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<AsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);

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
        /// 备货进度 属性
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<AsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        /// <summary>
        /// Asn单号
        /// </summary>
        public string AsnNo
        {
            // Mirrors the parent notice's number for display; changing it requires changing the
            // notice itself.
            get { return GetProperty(AsnNoProperty); }
        }

        /// <summary>
        /// Asn单号 属性
        /// </summary>
        [Label("Asn单号")]
        public static readonly Property<string> AsnNoProperty = P<AsnDeliveryDetail>.RegisterView(e => e.AsnNo, p => p.Asn.No);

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
