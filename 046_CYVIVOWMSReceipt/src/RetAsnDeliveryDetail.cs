/*
 * Child row of a production return order holding one delivery detail, tied to its parent through a
 * strong reference id. Two read-only view properties expose the parent's state and prepare state
 * on each row through the Asn reference path. The config maps the row to the ASN_DELIVERY_DTL
 * table.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [ObjectModel.Label("送货明细（生产退料）")]
    public class RetAsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        #region 外键
        /// <summary>
        /// 送货通知单ASN.ID
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<RetAsnDeliveryDetail>
            .RegisterRefId(e => e.AsnId, ReferenceType.Strong);
        /// <summary>
        /// 送货通知单ASN.ID
        /// </summary>
        public double AsnId
        {
            // GetRefId returns an object that is unboxed to double, so the stored id must be a
            // boxed double; any other boxed type throws InvalidCastException and null throws
            // NullReferenceException.
            get { return (double)this.GetRefId(AsnIdProperty); }
            set { this.SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// 送货通知单ASN
        /// </summary>
        public static readonly RefEntityProperty<RetAsn> AsnProperty =
            P<RetAsnDeliveryDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// 送货通知单ASN
        /// </summary>
        public RetAsn Asn
        {
            get { return this.GetRefEntity(AsnProperty); }
            set { this.SetRefEntity(AsnProperty, value); }
        }
        #endregion


        #region 视图属性

        /// <summary>
        /// 送货通知单状态
        /// </summary>
        [ObjectModel.Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty =
            P<RetAsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);
        /// <summary>
        /// 送货通知单状态
        /// </summary>
        public AsnState AsnState
        {
            // The value follows the path p => p.Asn.AsnState and there is no setter, so a state
            // change must be made on the parent order.
            get { return this.GetProperty(AsnStateProperty); }
        }

        /// <summary>
        /// 送货通知单备货状态
        /// </summary>
        [ObjectModel.Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty =
            P<RetAsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        /// <summary>
        /// 送货通知单备货状态
        /// </summary>
        public GoodsPrepareState? AsnPrepareState
        {
            // Nullable, matching the parent's PrepareState, which may have no value.
            get { return this.GetProperty(AsnPrepareStateProperty); }
        }
        #endregion
    }

    /// <summary>
    /// 生产退料通知单的送货上料明细
    /// </summary>
    internal class RetAsnDeliveryDetailConfig : EntityConfig<RetAsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps all registered properties, AsnId included, to this table.
            this.Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
