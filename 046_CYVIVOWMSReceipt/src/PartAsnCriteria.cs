/*
 * Defines the search form for semi-finished goods receipts. It extends AsnCriteria with production
 * department code and name fields. By default it applies no restriction on release date or collect
 * date. Fetch passes the whole criteria object to AsnController.GetPartAsn, which returns the
 * result list.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Receipt
{
    [Serializable,QueryEntity]
    [ObjectModel.LabelAttribute("半成品入库查询实体")]
    public class PartAsnCriteria : AsnCriteria
    {
        /// <summary>
        /// The constructor fills in the default date ranges before a search runs.
        /// </summary>
        public PartAsnCriteria()
        {
            // DateRangeType.All at day precision.
            ReleaseDate = new DateRange { DateTimePart = DateTimePart.Day, DateRangeType = DateRangeType.All };
            // The collect date defaults to the same All range as the release date.
            CollectDate = new DateRange { DateTimePart = DateTimePart.Day, DateRangeType = DateRangeType.All };
        }
        #region EnterpriseCode
        /// <summary>
        /// 生产部门代码.
        /// </summary>
        [ObjectModel.LabelAttribute("生产部门")]
        public static readonly Property<string> EnterpriseCodeProperty = P<PartAsnCriteria>.Register(e => e.EnterpriseCode);
        /// <summary>
        /// 生产部门代码.
        /// </summary>
        public string EnterpriseCode
        {
            // A null value means the user gave no department code.
            get { return GetProperty(EnterpriseCodeProperty); }
            // Stored through the registered property.
            set { this.SetProperty(EnterpriseCodeProperty, value); }
        }
        #endregion
        #region EnterpriseName
        /// <summary>
        /// 生产部门名称.
        /// </summary>
        [ObjectModel.LabelAttribute("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<PartAsnCriteria>.Register(e => e.EnterpriseName);
        /// <summary>
        /// 生产部门名称.
        /// </summary>
        public string EnterpriseName
        {
            // Read through the registered EnterpriseNameProperty.
            get { return GetProperty(EnterpriseNameProperty); }
            // Stored through the registered property.
            set { this.SetProperty(EnterpriseNameProperty, value); }
        }
        #endregion

        /// <summary>
        /// The query itself runs in AsnController. This method only forwards the criteria.
        /// </summary>
        protected override EntityList Fetch()
        {
            // The controller is resolved from AppRuntime on each fetch.
            var serivce = AppRuntime.Service.Resolve<AsnController>();
            // Passes this object, so GetPartAsn receives every criterion together, including the
            // inherited ones.
            return serivce.GetPartAsn(this);
        }
    }
}
