/*
 * Query entity for allocation-receipt ASNs that extends AsnCriteria with enterprise code and name
 * filters. Its constructor presets the inherited date ranges and order type. Fetch passes the
 * whole criteria object to AsnController.GetAllocateAsn, resolved through AppRuntime.Service,
 * which does the filtering.
 */
using System;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.Inventory;

namespace CYVIVO.WMS.Receipt
{
    #region AllocateAsnCriteria

    /// <summary>
    /// ASN查询实体
    /// </summary>
    [Serializable, QueryEntity]
    [Label("调拨入库查询实体")]
    public class AllocateAsnCriteria : AsnCriteria
    {

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> EnterpriseCodeProperty = P<AllocateAsnCriteria>.Register<string>(e => e.EnterpriseCode);

        /// <summary>
        /// 部门名称
        /// </summary>
        [Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<AllocateAsnCriteria>.Register<string>(e => e.EnterpriseName);


        /// <summary>
        /// 生产部门
        /// </summary>
        public string EnterpriseCode
        {
            // A plain stored filter value; any matching on it happens in GetAllocateAsn, not here.
            get { return GetProperty(EnterpriseCodeProperty); }
            set { this.SetProperty(EnterpriseCodeProperty, value); }
        }

        /// <summary>
        /// 部门名称
        /// </summary>
        public string EnterpriseName
        {
            // Stored the same way as EnterpriseCode; null means the filter was left unset.
            get { return GetProperty(EnterpriseNameProperty); }
            set { this.SetProperty(EnterpriseNameProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AllocateAsnCriteria"/> class.
        /// </summary>
        public AllocateAsnCriteria()
        {
            // Each range gets a new DateRange, so separate criteria instances never share one
            // range object.
            ReleaseDate = new DateRange();
            ReleaseDate.DateTimePart = DateTimePart.Today;
            ReleaseDate.DateRangeType = DateRangeType.Open;

            // CollectDate receives exactly the same defaults as ReleaseDate: DateTimePart.Today
            // and DateRangeType.Open.
            CollectDate = new DateRange();
            CollectDate.DateTimePart = DateTimePart.Today;
            CollectDate.DateRangeType = DateRangeType.Open;
            // Defaults to OrderType.All, so a new criteria does not restrict by order type until
            // the caller changes it.
            OrderType = CYVIVO.Core.Enums.OrderType.All;
        }

        /// <summary>
        /// Query when this object is fetched.
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The controller is resolved again on every fetch and receives this instance, so every
            // property set beforehand is part of the query.
            return AppRuntime.Service.Resolve<AsnController>().GetAllocateAsn(this);
        }
    }
    #endregion
}
