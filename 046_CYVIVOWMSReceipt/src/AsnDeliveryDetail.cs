/*
 * Defines the delivery detail child entity of an ASN and registers the managed properties that
 * store or derive its data. The parent link is held as an id through AsnIdProperty and is turned
 * into an Asn entity through AsnProperty. Three view properties read the parent's state, prepare
 * progress and number along that link. Supplier batch, production time and UDI are registered
 * again on this class and hide the base members of the same names. An optional pickup plan link
 * works the same way, but with a nullable id.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Util;
using CYVIVO.WMS.Receipt.Pickup;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货明细(从表，存储可存放在表记录中的数据)
    /// </summary>
    [ChildEntity, Serializable, Label("送货明细")]
    public partial class AsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public AsnDeliveryDetail()
        {
        }
        #endregion

        #region AsnId 关联主表的编号

        /// <summary>
        /// 获取或设置所关联的Id值（关联主表的编号）。
        /// </summary>
        public double AsnId
        {
            // The stored id comes back untyped and is unboxed to a non-nullable double, so reading
            // this expects a parent id to be set, unlike PickupPlanId.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        #endregion

        #region Asn 关联主表的编号名称
        /// <summary>
        /// 关联的实体属性。
        /// </summary>
        public static readonly RefEntityProperty<Asn> AsnProperty = P<AsnDeliveryDetail>.RegisterRef<Asn>(e => e.Asn, AsnIdProperty);

        /// <summary>
        /// 获取或设置所关联的 送货(主表) 实体。
        /// </summary>
        public Asn Asn
        {
            // AsnProperty was registered against AsnIdProperty, so reading or setting the entity
            // here works on the same reference as AsnId.
            get { return GetRefEntity<Asn>(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>
        /// The value is read from the linked Asn's AsnState through the p.Asn path.
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<AsnDeliveryDetail>.RegisterView<AsnState>(e => e.AsnState, p => p.Asn.AsnState);

        /// <summary>
        /// Nullable because the parent's PrepareState is read as GoodsPrepareState?.
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<AsnDeliveryDetail>.RegisterView<GoodsPrepareState?>(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        [Label("Asn单号")]
        public static readonly Property<string> AsnNoProperty = P<AsnDeliveryDetail>.RegisterView<string>(e => e.AsnNo, p => p.Asn.No);
        #endregion

        #region 供应商生产批次
        /// <summary>
        /// 供应商生产批次
        /// </summary>
        [Label("供应商生产批次")]
        public static readonly new Property<string> SupplierProdBatchProperty = P<AsnDeliveryDetail>.Register<string>(e => e.SupplierProdBatch);
        /// <summary>
        /// 供应商生产批次
        /// </summary>
        public new string SupplierProdBatch
        {
            // Because of the new modifier, code holding this object as BaseAsnDeliveryDetail
            // reaches the base member, not this registration.
            get { return GetProperty(SupplierProdBatchProperty); }
            set { SetProperty(SupplierProdBatchProperty, value); }
        }

        #endregion

        #region 供应商生产时间
        /// <summary>
        /// 供应商生产时间
        /// </summary>
        [Label("供应商生产时间")]
        public static readonly new Property<DateTime?> SupplierProdTimeProperty = P<AsnDeliveryDetail>.Register<DateTime?>(e => e.SupplierProdTime);
        /// <summary>
        /// 供应商生产时间
        /// </summary>
        public new DateTime? SupplierProdTime
        {
            // This hides the base member the same way as SupplierProdBatch does.
            get { return GetProperty(SupplierProdTimeProperty); }
            set { SetProperty(SupplierProdTimeProperty, value); }
        }
        #endregion

        #region UDI
        /// <summary>
        /// UDI
        /// </summary>
        [Label("UDI")]
        public static readonly new Property<string> UdiProperty = P<AsnDeliveryDetail>.Register<string>(e => e.Udi);
        /// <summary>
        /// UDI
        /// </summary>
        public new string Udi
        {
            // This also hides a base member, so the declared type of the reference decides which
            // one is used.
            get { return GetProperty(UdiProperty); }
            set { SetProperty(UdiProperty, value); }
        }
        #endregion

        #region PickupPlanId 引用送货计划
        /// <summary>
        /// 关联的Id属性
        /// </summary>
        [Label("送货计划")]
        public static readonly IRefIdProperty PickupPlanIdProperty = P<AsnDeliveryDetail>.RegisterRefId<double>(e => e.PickupPlanId, ReferenceType.Normal);

        /// <summary>
        /// 获取或设置所关联的Id值（引用送货计划）。
        /// </summary>
        public double? PickupPlanId
        {
            // The id is registered as double with ReferenceType.Normal but is exposed as double?,
            // so a detail can exist without a pickup plan.
            get { return (double?)GetRefNullableId(PickupPlanIdProperty); }
            set { SetRefNullableId(PickupPlanIdProperty, value); }
        }
        #endregion

        #region PickupPlan 关联引用送货计划
        /// <summary>
        /// 关联的实体属性。
        /// </summary>
        public static readonly RefEntityProperty<PickupPlan> PickupPlanProperty = P<AsnDeliveryDetail>.RegisterRef<PickupPlan>(e => e.PickupPlan, PickupPlanIdProperty);

        /// <summary>
        /// 获取或设置所关联的 送货计划 实体。
        /// </summary>
        public PickupPlan PickupPlan
        {
            // This resolves through PickupPlanIdProperty and mirrors the Asn accessor.
            get { return GetRefEntity<PickupPlan>(PickupPlanProperty); }
            set { SetRefEntity(PickupPlanProperty, value); }
        }
        #endregion
    }
}
