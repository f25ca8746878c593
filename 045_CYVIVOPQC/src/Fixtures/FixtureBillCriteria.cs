/*
 * Holds the search fields for the fixture pull-out force test bill as framework-registered
 * properties, and turns them into a result list by handing the whole criteria object to the
 * FixtureBillController resolved from the application's service container. Each wrapper property
 * only reads and writes its static Property field through GetProperty and SetProperty, so the
 * values live in the framework's property store rather than in backing fields. Callers fill in the
 * properties first and then let Fetch run the query.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.PQC.PatrolInspBills.Base;
using CYVIVO.QMS.Common;
using CYVIVO.Services;

namespace CYVIVO.PQC.Fixtures
{
    /// <summary>
    /// 工装拔脱力测试查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("工装拔脱力测试查询实体")]
    public class FixtureBillCriteria : Criteria
    {
        #region 属性
        /// <summary>
        /// The static field is registered once for the type through
        /// P&lt;FixtureBillCriteria&gt;.Register, with a lambda that names the wrapper property,
        /// and the Label text is its caption; every criterion in this region pairs a static
        /// Property field with a wrapper property in the same way.
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<FixtureBillCriteria>.Register(e => e.No);
        public string No
        {
            get { return this.GetProperty(NoProperty); }
            set { this.SetProperty(NoProperty, value); }
        }
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<FixtureBillCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return this.GetProperty(ProductionNoteNoProperty); }
            set { this.SetProperty(ProductionNoteNoProperty, value); }
        }
        /// <summary>
        /// Contract number is the only criterion marked Required, so it is the one field here that
        /// the framework's required-field rule applies to.
        /// </summary>
        [Required]
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<FixtureBillCriteria>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return this.GetProperty(ContractNoProperty); }
            set { this.SetProperty(ContractNoProperty, value); }
        }
        [Label("产品类型")]
        public static readonly Property<string> ModelProperty = P<FixtureBillCriteria>.Register(e => e.Model);
        public string Model
        {
            get { return this.GetProperty(ModelProperty); }
            set { this.SetProperty(ModelProperty, value); }
        }
        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<FixtureBillCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
            set { this.SetProperty(ItemNameProperty, value); }
        }
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<FixtureBillCriteria>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return this.GetProperty(CustomerNameProperty); }
            set { this.SetProperty(CustomerNameProperty, value); }
        }
        /// <summary>
        /// Both status criteria are nullable enums, so each can hold no value at all as well as any
        /// enum member.
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<OrderStateEnum?> OrderStatusProperty = P<FixtureBillCriteria>.Register(e => e.OrderStatus);
        public OrderStateEnum? OrderStatus
        {
            get { return this.GetProperty(OrderStatusProperty); }
            set { this.SetProperty(OrderStatusProperty, value); }
        }
        [Label("单据状态")]
        public static readonly Property<InspectionStatus?> BillStatusProperty = P<FixtureBillCriteria>.Register(e => e.BillStatus);
        public InspectionStatus? BillStatus
        {
            get { return this.GetProperty(BillStatusProperty); }
            set { this.SetProperty(BillStatusProperty, value); }
        }
        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<FixtureBillCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }
        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<FixtureBillCriteria>.Register(e => e.SilkName);
        public string SilkName
        {
            get { return this.GetProperty(SilkNameProperty); }
            set { this.SetProperty(SilkNameProperty, value); }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Runs once the properties are set; the query itself is delegated, so
        /// FixtureBillController.QueryData decides both the filtering and the contents of the
        /// returned EntityList.
        /// </summary>
        protected override EntityList Fetch()
        {
            // Resolve is called on every fetch, so the controller instance is whatever the service
            // container supplies at that moment.
            return AppRuntime.Service.Resolve<FixtureBillController>().QueryData(this);
        }
        #endregion
    }
}
