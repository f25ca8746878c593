/*
 * Holds a delivery line that belongs to a parent CustAsn. It stores the parent's id, resolves the
 * parent entity from that id, and shows the parent's state and stock-preparation progress as
 * read-only view values.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;
using CYVIVO.Packages;
using CYVIVO.LES;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货明细（客供入库）
    /// </summary>
    [Serializable, ChildEntity, Label("送货明细（客供入库）")]
    public class CustAsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        /// <summary>
        /// 入库通知单ID
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<CustAsnDeliveryDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Detail);
        public double AsnId
        {
            // The stored id is unboxed straight to double, so GetRefId must return a boxed double
            // or the cast throws.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        /// <summary>
        /// 入库通知单
        /// </summary>
        public static readonly RefEntityProperty<CustAsn> AsnProperty = P<CustAsnDeliveryDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        public CustAsn Asn
        {
            // Resolved through AsnIdProperty, so it follows whatever id AsnId holds.
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<CustAsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);
        public AsnState AsnState
        {
            // There is no setter: the view registration reads this value from Asn.AsnState.
            get { return GetProperty(AsnStateProperty); }
        }
        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<CustAsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState? AsnPrepareState
        {
            // Nullable, and read from Asn.PrepareState through the view registration.
            get { return GetProperty(AsnPrepareStateProperty); }
        }
    }
}
