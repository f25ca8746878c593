/*
 * Cost-center requisition shipping order entity built on ShippingOrderBase. It adds a lazily
 * loaded detail list and a posting inventory organization string. Its config maps it to the
 * SHIPPING_ORDER table with all properties except HasDetail and TransactionName.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 成本中心领料出库单
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("No")]
    [Label("成本中心领料")]
    [MetaModel.ConditionQueryType(typeof(ShippingOrderCriteria))]
    public partial class CostCenterSO : ShippingOrderBase
    {
        [Label("明细")]
        public static readonly ListProperty<EntityList<CostCenterSODetail>> ShippingOrderDetailListProperty = P<CostCenterSO>.RegisterList(e => e.ShippingOrderDetailList);
        /// <summary>
        /// Loaded on first access through GetLazyList, not when the order itself is fetched.
        /// </summary>
        public EntityList<CostCenterSODetail> ShippingOrderDetailList
        {
            get { return GetLazyList(ShippingOrderDetailListProperty); }
        }

        /// <summary>
        /// 过账库存组织
        /// </summary>
        [Label("过账库存组织")]
        public static readonly Property<string> PostingInvOrgProperty = P<CostCenterSO>.Register(e => e.PostingInvOrg);
        public string PostingInvOrg
        {
            get { return GetProperty(PostingInvOrgProperty); }
            set { SetProperty(PostingInvOrgProperty, value); }
        }
    }

    internal class CostCenterSOConfig : EntityConfig<CostCenterSO>
    {
        protected override void ConfigMeta()
        {
            // 与其他出库单共用发运单表
            Meta.MapTable("SHIPPING_ORDER").MapAllProperties();
            // These inherited properties exist on the entity but have no column. Without
            // DontMapColumn, MapAllProperties would map them to the shared table.
            Meta.Property(CostCenterSO.HasDetailProperty).DontMapColumn();
            Meta.Property(CostCenterSO.TransactionNameProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
}
