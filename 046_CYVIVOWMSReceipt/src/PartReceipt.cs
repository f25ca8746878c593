/*
 * Defines the delivery-detail child entity for part ASNs (labelled for semi-finished goods
 * receipt) and its table mapping. Each detail points to its parent PartAsn through AsnId, which is
 * registered as a parent reference, and Asn resolves that id to the entity. The state and
 * prepare-progress values are read-only views taken from the Asn reference, so they come from the
 * parent rather than from the detail itself.
 */
using System;
using CYVIVO.Common;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages;
using CYVIVO.PO;
using CYVIVO.Rbac;
using CYVIVO.Resources;
using CYVIVO.Warehouses;
using CYVIVO.Items;
using CYVIVO.Inventory;
using CYVIVO.WMS;
using Newtonsoft.Json;
using CYVIVO.QMS;

namespace CYVIVO.WMS.Receipt
{
    #region 送货明细（半成品入库）
    /// <summary>
    /// 送货明细（半成品入库）
    /// 名称:送货明细（半成品入库）表:[PartAsnDeliveryDetail:ASN_DELIVERY_DTL]
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("送货明细（半成品入库）")]
    public class PartAsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        #region 属性
        #region AsnId
        /// <summary>
        /// Asn的Id属性
        /// </summary>
        public static readonly IRefIdProperty AsnIdProperty = P<PartAsnDeliveryDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Parent);
        /// <summary>
        /// Asn的标识
        /// </summary>

        public double AsnId
        {
            // AsnProperty is registered against this id property, so the id and the Asn reference
            // share one key.
            get { return GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }
        #endregion

        #region Asn
        /// <summary>
        /// Asn的引用属性
        /// </summary>
        public static readonly RefEntityProperty<PartAsn> AsnProperty = P<PartAsnDeliveryDetail>.RegisterRef(e => e.Asn, AsnIdProperty);
        /// <summary>
        /// Asn
        /// </summary>
        public PartAsn Asn
        {
            get { return GetRefEntity(AsnProperty); }
            set { SetRefEntity(AsnProperty, value); }

        }
        #endregion

        #region AsnState
        /// <summary>
        /// ASN单状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<PartAsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);
        public AsnState AsnState
        {
            get
            {
                // The value is read through p.Asn.AsnState, as set in the view registration. There
                // is no setter, so it cannot be changed from the detail.
                return this.GetProperty(AsnStateProperty);
            }
        }
        #endregion

        #region AsnPrepareState
        /// <summary>
        /// ASN单备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<PartAsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState? AsnPrepareState
        {
            get
            {
                // The type is nullable, so a parent with no PrepareState yields null here.
                return this.GetProperty(AsnPrepareStateProperty);
            }
        }
        #endregion

        #endregion
    }
    #endregion

    #region PartAsnDeliveryDetailConfig
    class PartAsnDeliveryDetailConfig : EntityConfig<PartAsnDeliveryDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to ASN_DELIVERY_DTL and maps all properties in one call instead of
            // one by one.
            Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            //映射动态Lambda解析使用的 Fake 实体
            Meta.EnablePhantoms();
        }
    }
    #endregion
}
