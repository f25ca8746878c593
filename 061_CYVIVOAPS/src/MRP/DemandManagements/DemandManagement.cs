/*
 * Holds the filters for searching demand management records, and a rule that keeps each record's
 * order code and line number pair from repeating. The criteria keep their values in registered
 * properties. Fetching passes the whole criteria object to the controller, which returns the list.
 * The rule checks only new or modified records and names the offending code and line in its
 * message.
 */
using System;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.APS.Common.MrpDatas;

namespace CYVIVO.APS.MRP.DemandManagements
{
    /// <summary>
    /// 需求管理
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("需求管理查询")]
    public class DemandManagementCriteria : Criteria
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        [Label("订单编号")]
		public static readonly Property<string> CodeProperty = P<DemandManagementCriteria>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
      
        /// <summary>
        /// Nullable, so the criteria can carry no net demand state at all, unlike a plain enum,
        /// which always holds some value.
        /// </summary>
        [Label("净需求状态")]
        public static readonly Property<DemandState?> DemandStateProperty = P<DemandManagementCriteria>.Register(e => e.DemandState);
        public DemandState? DemandState
        {
            get { return GetProperty(DemandStateProperty); }
            set { SetProperty(DemandStateProperty, value); }
        }

        [Label("需求类型")]
        public static readonly Property<DemandType?> DemandTypeProperty = P<DemandManagementCriteria>.Register(e => e.DemandType);
        public DemandType? DemandType
        {
            get { return GetProperty(DemandTypeProperty); }
            set { SetProperty(DemandTypeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
		public static readonly Property<string> ItemCodeProperty = P<DemandManagementCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
		public static readonly Property<string> ItemNameProperty = P<DemandManagementCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
		public static readonly Property<DateRange> RequireDeliveryProperty = P<DemandManagementCriteria>.Register(e => e.RequireDelivery);
        /// <summary>
        /// A date range rather than a single date, so the filter can hold a span of customer
        /// delivery dates.
        /// </summary>
        public DateRange RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// 客户名称
        /// </summary>
        [Label("客户名称")]
		public static readonly Property<string> CustomerNameProperty = P<DemandManagementCriteria>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        /// <summary>
        /// Runs the query by resolving the controller from the service container and handing it
        /// these criteria; the filtering itself happens in the controller.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<DemandManagementController>().GetDemandManagementList(this);
        }
    }

    [DisplayName("需求管理验证规则")] //显示名
    [Description("需求管理不能重复")] //显示描述
    public class ProductLocationNoRepeatRule : NotDuplicateRule<DemandManagement>
    {
        public ProductLocationNoRepeatRule()
        {
            // Both properties are registered, and the message below reports them as a pair: order
            // code with line number.
            Properties.Add(DemandManagement.CodeProperty);
            Properties.Add(DemandManagement.LineNoProperty);
            // Records that are neither new nor modified are not checked, so saved rows left
            // unchanged do not trigger the rule.
            Scope = EntityStatusScopes.New | EntityStatusScopes.Modified;
            // The message is built from the failing entity, cast back to DemandManagement to read
            // its code and line number, and passed through L10nFormat to fill the two
            // placeholders.
            MessageBuilder = e => "需求管理订单编号[{0}]行号[{1}]不能重复".L10nFormat((e as DemandManagement).Code, (e as DemandManagement).LineNo);
        }
    }
}
