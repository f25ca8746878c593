/*
 * Delivery detail line owned by an OtherAsn, built on BaseAsnDeliveryDetail. It holds a Strong
 * reference to its parent and two read-only views that bring the parent's state and goods
 * preparation progress onto each line. Its config maps it to ASN_DELIVERY_DTL.
 */
using System;
using System.Linq.Expressions;

using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Log;
using CYVIVO.MetaModel;
using CYVIVO.WMS.Receipt.OtherReceipt;
using CYVIVO.WMS.Receipt;
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货明细（其他入库）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("送货明细（其他入库）")]
    public class OtherAsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        #region 基础属性

        /// <summary>
        /// 其他入库单ID
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty =
            P<OtherAsnDeliveryDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Strong);
        /// <summary>
        /// 其他入库单
        /// </summary>
        public double AsnId
        {
            // Non-nullable parent id, read by casting GetRefId to double. The Strong reference
            // ties the line to the OtherAsn that owns it.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        public static readonly RefEntityProperty<OtherAsn> AsnProperty = P<OtherAsnDeliveryDetail>.RegisterRef(e => e.Asn, AsnIdProperty);

        public OtherAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// 单据状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty =
            P<OtherAsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);
        /// <summary>
        /// Read through the path Asn.AsnState with no setter, so each line reports its parent's
        /// state.
        /// </summary>
        public AsnState AsnState
        {
            get { return GetProperty(AsnStateProperty); }
        }

        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty =
            P<OtherAsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// Nullable because the parent's PrepareState is nullable; null passes through when the
        /// parent has no preparation state.
        /// </summary>
        public GoodsPrepareState? AsnPrepareState
        {
            get { return GetProperty(AsnPrepareStateProperty); }
        }
        #endregion

    }
    internal class OtherAsnDeliveryDetailConfig : EntityConfig<OtherAsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
