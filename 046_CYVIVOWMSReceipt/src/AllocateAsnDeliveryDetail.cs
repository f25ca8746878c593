/*
 * Child entity for a delivery line of an allocation-receipt ASN. It links to its parent
 * AllocateAsn through a many-to-one double key, and exposes two read-only view values taken from
 * that parent. The config stores it in the ASN_DELIVERY_DTL table.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.EventMessages;
using CYVIVO.MES;

namespace CYVIVO.WMS.Receipt
{
    #region AllocateAsnDeliveryDetail

    /// <summary>
    /// 调拨入库ASN送货明细
    /// </summary>
    [Serializable, ChildEntity]
    [Label("送货明细（调拨入库）")]
    public class AllocateAsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        #region Records
        /// <summary>
        /// ASN外键
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<AllocateAsnDeliveryDetail>.RegisterRefId<double>(e => e.AsnId, ReferenceType.ManyToOne);

        /// <summary>
        /// ASN
        /// </summary>
        public static readonly RefEntityProperty<AllocateAsn> AsnProperty = P<AllocateAsnDeliveryDetail>.RegisterRef<AllocateAsn>(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// ASN状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<AllocateAsnDeliveryDetail>.RegisterView<AsnState>(e => e.AsnState, p => p.Asn.AsnState);

        /// <summary>
        /// ASN备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<AllocateAsnDeliveryDetail>.RegisterView<GoodsPrepareState?>(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        #endregion Parent Refs

        #region Properties
        /// <summary>
        /// ASN外键
        /// </summary>
        public double AsnId
        {
            // GetRefId returns an object, and this unboxing cast needs a boxed double. A null id
            // would throw instead of returning 0.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// 调拨入库ASN
        /// </summary>
        public AllocateAsn Asn
        {
            // AsnProperty is registered over AsnIdProperty, so the Asn reference and the AsnId
            // value describe the same link.
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// ASN状态
        /// </summary>
        public AsnState AsnState
        {
            // There is no setter, because the value is registered as a view of Asn.AsnState. To
            // change it, change the parent ASN.
            get { return GetProperty(AsnStateProperty); }
        }

        /// <summary>
        /// ASN备货进度
        /// </summary>
        public GoodsPrepareState? AsnPrepareState
        {
            // Nullable because it mirrors the parent's PrepareState; like AsnState, it can be
            // changed only through the parent ASN.
            get { return GetProperty(AsnPrepareStateProperty); }
        }



        #endregion Properties
    }

    /// <summary>
    /// 配置
    /// </summary>
    internal class AllocateAsnDeliveryDetailConfig : EntityConfig<AllocateAsnDeliveryDetail>
    {
        /// <summary>
        /// 配置实体元数据
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the AsnId foreign key into ASN_DELIVERY_DTL together with the
            // inherited BaseAsnDeliveryDetail properties.
            Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    #endregion

}
