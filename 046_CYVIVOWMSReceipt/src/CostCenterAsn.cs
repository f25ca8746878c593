/*
 * Defines the cost center return ASN as a root entity stored in the Asn table, searched through
 * CostCenterAsnCriteria and shown by its No. It holds a lazily loaded list of CostCenterAsnDetail
 * rows and three in-memory values: HasDetail, HasDelivery and TransDateN. The nested config maps
 * every property to a column, sets lengths on two inherited text fields, then removes four
 * properties from the column mapping.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Receipt
{


    /// <summary>
    /// ASN单(成本中心退料)
    /// </summary>
    [RootEntity]
    [ConditionQueryType(typeof(CostCenterAsnCriteria))]
    [DisplayMember("No")]
    [Label("成本中心退料")]
    [Serializable]
    public class CostCenterAsn : BaseAsn
    {
        /// <summary>
        /// 明细
        /// </summary>
        [Label("收货明细")]
        public static readonly ListProperty<EntityList<CostCenterAsnDetail>> AsnDetailListProperty = P<CostCenterAsn>.RegisterList(e => e.AsnDetailList);
        /// <summary>
        /// The list is loaded only on first read through GetLazyList. There is no setter, so
        /// callers change the returned list in place rather than replace it.
        /// </summary>
        public EntityList<CostCenterAsnDetail> AsnDetailList { get { return GetLazyList(AsnDetailListProperty); } }

        /// <summary>
        /// 包含明细
        /// </summary>
        public static readonly Property<bool> HasDetailProperty = P<CostCenterAsn>.Register(e => e.HasDetail);
        /// <summary>
        /// HasDetail and HasDelivery have no column (see the config), so their values live only on
        /// the loaded object and are not saved.
        /// </summary>
        public bool HasDetail { get { return GetProperty(HasDetailProperty); } set { SetProperty(HasDetailProperty, value); } }

        /// <summary>
        /// 包含来料发货数
        /// </summary>
        public static readonly Property<bool> HasDeliveryProperty = P<CostCenterAsn>.Register(e => e.HasDelivery);
        public bool HasDelivery { get { return GetProperty(HasDeliveryProperty); } set { SetProperty(HasDeliveryProperty, value); } }

        /// <summary>
        /// SAP交易日期
        /// </summary>
        [Label("SAP交易日期")]
        public static readonly Property<DateTime?> TransDateNProperty = P<CostCenterAsn>.Register(e => e.TransDateN);
        /// <summary>
        /// TransDateN is also unmapped, so it stays null after a load until code sets it.
        /// </summary>
        public DateTime? TransDateN
        {
            get { return GetProperty(TransDateNProperty); }
            set { SetProperty(TransDateNProperty, value); }
        }
    }

    /// <summary>ASN</summary>
    internal class CostCenterAsnConfig : EntityConfig<CostCenterAsn>
    {
        /// <summary>
        /// 元数据配置
        /// </summary>
        protected override void ConfigMeta()
        {
            #region Mapping Table
            // MapAllProperties also maps inherited properties. ShipperName and Remark are not
            // declared here, so they come from BaseAsn.
            Meta.MapTable("Asn").MapAllProperties();
            #endregion Mapping Table

            #region Database Column Mapping
            Meta.Property(e => e.ShipperName).HasLength(480);
            Meta.Property(e => e.Remark).HasLength(4000);

            // These four properties are removed after MapAllProperties, so the Asn table needs no
            // columns for them. TransactionName is inherited.
            Meta.Property(e => e.HasDetail).DontMapColumn();
            Meta.Property(e => e.HasDelivery).DontMapColumn();
            Meta.Property(e => e.TransactionName).DontMapColumn();
            Meta.Property(e => e.TransDateN).DontMapColumn();
            #endregion Database Column Mapping

            Meta.EnablePhantoms();
        }
    }
}
