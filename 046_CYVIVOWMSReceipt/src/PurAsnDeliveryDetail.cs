/*
 * Holds a purchase delivery-detail row and links it to its delivery application (PurAsn) through a
 * weak reference id. AsnProperty is registered on AsnIdProperty, so setting either Asn or AsnId
 * changes the same link. The two view properties read AsnState and PrepareState through that link
 * and have no setters, so they always reflect the linked PurAsn.
 */
using System;
using System.Collections.Concurrent;
using CYVIVO.Core;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PO;
using CYVIVO.Resources;
using CYVIVO.WMS;
using CYVIVO.Packages;
using CYVIVO.Common;
using System.Linq.Expressions;
using CYVIVO.Items;
using CYVIVO.WMS.Shipment;
using CYVIVO.CSM;
using CYVIVO.Warehouses;
using CYVIVO.MES.TaskManagement;
using CYVIVO.MES;
using CYVIVO.Rbac;
using CYVIVO.QMS;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 送货明细（采购入库）。采购送货明细经本表与送货申请产生关联。
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("送货明细（采购入库）")]
    public class PurAsnDeliveryDetail : BaseAsnDeliveryDetail
    {
        /// <summary>送货申请ID。</summary>
        public static readonly IRefIdProperty AsnIdProperty = P<PurAsnDeliveryDetail>.RegisterRefId(e => e.AsnId, ReferenceType.Weak);

        /// <summary>送货申请ID。</summary>
        public double AsnId
        {
            // Reads the reference id stored under AsnIdProperty and casts it to double.
            get { return (double)GetRefId(AsnIdProperty); }
            set { SetRefId(AsnIdProperty, value); }
        }

        /// <summary>送货申请。引用类型为“条目”。</summary>
        public static readonly RefEntityProperty<PurAsn> AsnProperty = P<PurAsnDeliveryDetail>.RegisterRef(e => e.Asn, AsnIdProperty);

        /// <summary>送货申请。引用类型为“条目”。</summary>
        public PurAsn Asn
        {
            // Resolves the PurAsn through AsnProperty, which was registered against AsnIdProperty,
            // so the entity returned is the one AsnId names.
            get { return GetRefEntity(AsnProperty); }
            // Assigning an entity goes through the same reference property that is tied to
            // AsnIdProperty.
            set { SetRefEntity(AsnProperty, value); }
        }

        /// <summary>送货明细的状态（即送货申请的状态）。用于“送货管理看板”中按送货明细过滤数据。</summary>
        [Label("状态")]
        public static readonly Property<AsnState> AsnStateProperty = P<PurAsnDeliveryDetail>.RegisterView(e => e.AsnState, p => p.Asn.AsnState);

        /// <summary>送货明细的状态（即送货申请的状态）。用于“送货管理看板”中按送货明细过滤数据。</summary>
        public AsnState AsnState
        {
            // The value comes from the registered view expression Asn.AsnState, so it follows the
            // linked delivery application.
            get { return GetProperty(AsnStateProperty); }
        }

        /// <summary>符合出库条件进度（即送货申请的出货进度）。用于“送货管理看板”中按送货明细过滤数据</summary>
        [Label("备货进度")]
        public static readonly Property<GoodsPrepareState?> AsnPrepareStateProperty = P<PurAsnDeliveryDetail>.RegisterView(e => e.AsnPrepareState, p => p.Asn.PrepareState);

        /// <summary>符合出库条件进度（即送货申请的出货进度）。用于“送货管理看板”中按送货明细过滤数据</summary>
        public GoodsPrepareState? AsnPrepareState
        {
            // Nullable because it mirrors Asn.PrepareState, which is itself a nullable
            // GoodsPrepareState.
            get { return GetProperty(AsnPrepareStateProperty); }
        }

    }
}
