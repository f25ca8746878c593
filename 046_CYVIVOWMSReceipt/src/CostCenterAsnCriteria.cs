/*
 * Holds the search filters for cost center return ASNs. The constructor presets both date ranges
 * to a recent window with minute precision and fixes OrderType to CostCenterAsn. Two optional
 * references, a cost center and a transaction, are each stored as a nullable double id with a
 * matching entity property. Fetch passes the whole criteria object to
 * AsnController.GetCostCenterAsn, so every field set here reaches that query.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Transactions;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 成本中心退料查询实体
    /// </summary>
    [QueryEntity]
    [Label("成本中心退料查询实体")]
    [Serializable]
    public class CostCenterAsnCriteria : AsnCriteria
    {

        public CostCenterAsnCriteria()
        {
            // New criteria objects start with a recent-time filter on both dates rather than an
            // open range. Setting OrderType to CostCenterAsn keeps these queries apart from other
            // ASN kinds that share AsnCriteria.
            ReleaseDate = new DateRange { DateTimePart = DateTimePart.Minute, DateRangeType = DateRangeType.Recent };
            CollectDate = new DateRange { DateTimePart = DateTimePart.Minute, DateRangeType = DateRangeType.Recent };
            OrderType = Core.Enums.OrderType.CostCenterAsn;
        }

        #region IRefNullableId<double,CostCenter>

        /// <summary>
        /// 成本中心
        /// </summary>
        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<CostCenterAsnCriteria>.RegisterRefId<double>(e => e.CostCenterId, ReferenceType.Source);
        /// <summary>
        /// ID
        /// </summary>
        public double? CostCenterId
        {
            // The id was registered with RegisterRefId<double>, so the stored value is cast to
            // double?; an unset reference reads as null.
            get { return (double?)GetRefNullableId(CostCenterIdProperty); }
            set { SetRefNullableId(CostCenterIdProperty, value); }
        }
        /// <summary>
        /// 源
        /// </summary>
        public static readonly RefEntityProperty<CostCenter> CostCenterProperty = P<CostCenterAsnCriteria>.RegisterRef(e => e.CostCenter, CostCenterIdProperty);
        /// <summary>
        /// 源
        /// </summary>
        public CostCenter CostCenter
        {
            // CostCenterProperty was registered against CostCenterIdProperty, so this entity and
            // CostCenterId describe the same reference.
            get { return GetRefEntity(CostCenterProperty); }
            set { SetRefEntity(CostCenterProperty, value); }
        }

        #endregion

        #region IRefNullableId<double,Transaction>
        /// <summary>
        /// 事务
        /// </summary>
        [Label("单据小类")]
        public static readonly IRefIdProperty TransactionIdProperty = P<CostCenterAsnCriteria>.RegisterRefId<double>(e => e.TransactionId, ReferenceType.Source);
        /// <summary>
        /// ID
        /// </summary>
        public double? TransactionId
        {
            // This follows the same id-plus-entity pattern as the cost center. Its label calls it
            // the order subcategory.
            get { return (double?)GetRefNullableId(TransactionIdProperty); }
            set { SetRefNullableId(TransactionIdProperty, value); }
        }
        /// <summary>
        /// 事务
        /// </summary>
        public static readonly RefEntityProperty<Transaction> TransactionProperty = P<CostCenterAsnCriteria>.RegisterRef(e => e.Transaction, TransactionIdProperty);
        /// <summary>
        /// 事务
        /// </summary>
        public Transaction Transaction
        {
            get { return GetRefEntity(TransactionProperty); }
            set { SetRefEntity(TransactionProperty, value); }
        }
        #endregion

        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime.Service on each Fetch call.
            var service = AppRuntime.Service.Resolve<AsnController>();
            return service.GetCostCenterAsn(this);
        }
    }

}
