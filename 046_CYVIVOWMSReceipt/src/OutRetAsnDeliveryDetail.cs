/*
 * Defines the delivery detail row of an outsourced-return ASN as a child entity, tied to its
 * parent OutRetAsn through a parent reference id. The id and entity properties share one
 * registered reference. The two view properties have only getters and read their values through
 * the Asn reference path, so they follow the parent's values.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
// ReSharper disable once CheckNamespace
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货明细（外协退料）
    /// </summary>
    [Serializable]
    [CYVIVO.ChildEntity]
    [Label("送货明细（外协退料）")]
    public class OutRetAsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        /// <summary>
        /// Registered as a Parent reference, which makes OutRetAsn the owner of each detail row.
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<OutRetAsnDeliveryDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// 关联的ASN
        /// </summary>
        public double AsnId
        {
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// Bound to AsnIdProperty, so this entity reference and AsnId describe the same parent
        /// link.
        /// </summary>
        public static readonly RefEntityProperty<OutRetAsn> AsnProperty = P<OutRetAsnDeliveryDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// 外协退料单
        /// </summary>
        public OutRetAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// Read-only view of the parent's AsnState, reached via p.Asn.AsnState.
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<OutRetAsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);
        /// <summary>
        /// 状态
        /// </summary>
        public AsnState AsnState { get { return GetProperty(AsnStateProperty); } }

        /// <summary>
        /// Nullable to match the parent's PrepareState, so an ASN with no prepare progress reads as
        /// null.
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<OutRetAsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// 备货进度（视图）
        /// </summary>
        public GoodsPrepareState? AsnPrepareState { get { return GetProperty(AsnPrepareStateProperty); } }
    }
}
