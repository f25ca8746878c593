/*
 * Describes the delivery lines of a sales-return arrival notice as child entities of SaleRetAsn.
 * Each line holds its parent's id through a parent-child reference, and the parent entity is
 * resolved through that id. Two read-only view properties show the parent's arrival state and its
 * goods-preparation progress on the line. The config class maps every registered property to the
 * ASN_DELIVERY_DTL table and turns on phantoms for the entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory;
using CYVIVO.WMS;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// SaleRetAsn送货明细-销售退货
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("送货明细（销售退货）")]
    public class SaleRetAsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        #region Constructors

        /// <summary>
        /// 构造函数
        /// </summary>
        public SaleRetAsnDeliveryDetail() : base() { }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// 所属到货通知Id
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty =
            P<SaleRetAsnDeliveryDetail>.RegisterRefId<double>(e => e.AsnId, ReferenceType.ParentChild);

        /// <summary>
        /// 所属到货通知Id
        /// </summary>
        public double AsnId
        {
            // The reference id is registered as double, so the value read back is cast to double.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>
        /// 所属到货通知
        /// </summary>
        public static readonly RefEntityProperty<SaleRetAsn> AsnProperty =
            P<SaleRetAsnDeliveryDetail>.RegisterRef(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// 所属到货通知
        /// </summary>
        public SaleRetAsn Asn
        {
            // Asn is registered against AsnIdProperty, so the entity and its id are two views of
            // the same parent reference.
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// 到货通知零件状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty =
            P<SaleRetAsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);

        /// <summary>
        /// 到货通知零件状态
        /// </summary>
        public AsnState AsnState
        {
            // There is no setter, because the value comes through the view path p.Asn.AsnState,
            // the state of the parent notice.
            get { return GetProperty(AsnStateProperty); }
        }

        /// <summary>
        /// 通知单备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty =
            P<SaleRetAsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        /// <summary>
        /// 通知单备货进度
        /// </summary>
        public GoodsPrepareState? AsnPrepareState
        {
            // Stays nullable because the parent's PrepareState is registered as
            // GoodsPrepareState?, so a notice without a preparation state gives null.
            get { return GetProperty(AsnPrepareStateProperty); }
        }

        #endregion Properties
    }

    /// <summary>
    /// SaleRetAsnDeliveryDetail的配置类
    /// </summary>
    internal class SaleRetAsnDeliveryDetailConfig : EntityConfig<SaleRetAsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property registered on this entity, including AsnId, to
            // ASN_DELIVERY_DTL.
            base.Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            base.Meta.EnablePhantoms();
        }
    }
}
