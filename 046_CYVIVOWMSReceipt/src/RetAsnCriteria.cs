/*
 * Query object for production return orders: it carries the inherited ASN filters plus a
 * department code and name, and its Fetch hands itself to AsnController.GetRetAsn to get the
 * matching list. The constructor sets both date ranges to date-only parts with a Day range type
 * and the order type to Normal before any caller edits them.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MES;
using CYVIVO.ObjectModel;


namespace CYVIVO.WMS.Receipt
{
    [Serializable]
    [QueryEntity]
    [ObjectModel.Label("生产退料查询实体")]
    public class RetAsnCriteria : AsnCriteria
    {
        public RetAsnCriteria() : base()
        {
            // Each range is a new object with a date-only part, so release and collect date
            // filters work on calendar days, not on time of day.
            this.ReleaseDate = new ObjectModel.DateRange();
            this.ReleaseDate.DateTimePart = ObjectModel.DateTimePart.Date;
            this.ReleaseDate.DateRangeType = ObjectModel.DateRangeType.Day;
            this.CollectDate = new ObjectModel.DateRange();
            this.CollectDate.DateTimePart = ObjectModel.DateTimePart.Date;
            this.CollectDate.DateRangeType = ObjectModel.DateRangeType.Day;

            this.OrderType = CYVIVO.Core.Enums.OrderType.Normal;
        }

        /// <summary>
        /// 所在部门编号
        /// </summary>
        [ObjectModel.Label("生产部门")]
        public static readonly Property<string> EnterpriseCodeProperty = P<RetAsnCriteria>.Register(e => e.EnterpriseCode);
        /// <summary>
        /// 所在部门编号
        /// </summary>
        public string EnterpriseCode
        {
            get { return GetProperty(EnterpriseCodeProperty); }
            set { this.SetProperty(EnterpriseCodeProperty, value); }
        }

        /// <summary>
        /// 所在部门名称
        /// </summary>
        [ObjectModel.Label("部门名称")]
        public static readonly Property<string> EnterpriseNameProperty = P<RetAsnCriteria>.Register(e => e.EnterpriseName);
        /// <summary>
        /// 所在部门名称
        /// </summary>
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
            set { this.SetProperty(EnterpriseNameProperty, value); }
        }

        /// <summary>
        /// The controller is resolved from the service container on each call and receives this
        /// whole criteria, department fields included.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<AsnController>().GetRetAsn(this);
        }
    }
}
