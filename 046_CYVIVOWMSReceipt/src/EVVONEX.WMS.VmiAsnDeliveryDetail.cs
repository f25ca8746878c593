/*
 * Declares the delivery-detail child entity of a VMI receipt and stores it in the ASN_DELIVERY_DTL
 * table. AsnId is a parent reference to VmiAsn, and the Asn property resolves through it. AsnState
 * and AsnPrepareState are read-only view properties taken from the parent, so they need Asn to be
 * reachable.
 */
using System;
using CYVIVO;
using CYVIVO.Core;
using CYVIVO.Core.Common;
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Resources;
using CYVIVO.EventMessages;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using CYVIVO.WMS;
using CYVIVO.WMS.Shipment;
using CYVIVO.Inventory;
using CYVIVO.ShipPlan;

namespace  CYVIVO.WMS.Receipt
{
    
    ///<summary>
    ///送货明细（VMI入库）
    ///</summary>
    [ChildEntity]
    [Label("送货明细（VMI入库）")]
    [Serializable]	
    public class VmiAsnDeliveryDetail: BaseAsnDeliveryDetail
    {	


		
		
		/// <summary>入库单Id</summary>
		public static readonly IRefIdProperty AsnIdProperty = P<VmiAsnDeliveryDetail>.RegisterRefId<double>(e => e.AsnId, ReferenceType.Parent);

        /// <summary>获取或设置入库单Id（这是一个按对象编程的属性）</summary>
        /// <value>入库单Id。</value>
        public double AsnId { get { return GetRefId(AsnIdProperty); } set { SetRefId(AsnIdProperty, value); } }
		
		/// <summary>入库单</summary>
		/// <value>入库单。</value>
		public static readonly RefEntityProperty<VmiAsn> AsnProperty = P<VmiAsnDeliveryDetail>.RegisterRef<VmiAsn>(e => e.Asn, AsnIdProperty);

        /// <summary>获取或设置入库单（这是一个按对象编程的属性）</summary>
        /// <value>入库单。</value>
        public VmiAsn Asn { get { return GetRefEntity(AsnProperty); } set { SetRefEntity(AsnProperty, value); } }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<VmiAsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);
        /// <summary>
        /// Getter only: the value follows the parent Asn's AsnState and cannot be set on the
        /// detail.
        /// </summary>
        public AsnState AsnState { get { return GetProperty(AsnStateProperty); } }
		
		
		/// <summary>
		/// View of the parent's PrepareState. It is nullable because PrepareState itself can be
		/// null.
		/// </summary>
		[Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<VmiAsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);
        public GoodsPrepareState? AsnPrepareState { get { return GetProperty(AsnPrepareStateProperty); } }

	}
    internal class VmiAsnDeliveryDetailConfig : EntityConfig<VmiAsnDeliveryDetail>
    {	
        protected override void ConfigMeta()
        {
            // All properties map to ASN_DELIVERY_DTL.
            base.Meta.MapTable("ASN_DELIVERY_DTL").MapAllProperties();
            this.Meta.EnablePhantoms();
		}

    }
}
