/*
 * Defines the search criteria for querying glue patrol inspection bills. Each search field is a
 * managed property registered through P<GluePatrolInspCriteria> and read or written via
 * GetProperty/SetProperty, so the framework tracks the values instead of plain fields. The line
 * and inspector filters are references: a nullable id property paired with an entity property
 * registered against that id. Fetch hands the whole criteria object to
 * GluePatrolInspController.GetList, so a field only filters results if that controller reads it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Common;
using CYVIVO.ObjectModel;


using CYVIVO.Resources.WipResources;
using CYVIVO.Resources.Employees;
namespace CYVIVO.PQC.PatrolInspBills.Glue
{
    [Serializable]
    [QueryEntity]
    [Label("背胶巡检查询实体")]
    public class GluePatrolInspCriteria : Criteria
    {
        /// <summary>
        /// The bill number is an optional search field: it may be left blank or name an existing
        /// bill.
        /// </summary>
        [Label("检验单号")]
        public static readonly Property<string> NoProperty = P<GluePatrolInspCriteria>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<GluePatrolInspCriteria>.Register(e => e.ProductionNoteNo);
        public string ProductionNoteNo
        {
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }

        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<GluePatrolInspCriteria>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }

        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<GluePatrolInspCriteria>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        [Label("创建时间")]
        public static readonly Property<DateRange> CreateDateProperty = P<GluePatrolInspCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        [Label("产品型号")]
        public static readonly Property<string> ModelProperty = P<GluePatrolInspCriteria>.Register(e => e.Model);
        public string Model
        {
            get { return GetProperty(ModelProperty); }
            set { SetProperty(ModelProperty, value); }
        }

        [Label("产品名称")]
        public static readonly Property<string> ItemNameProperty = P<GluePatrolInspCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("背胶线")]
        public static readonly IRefIdProperty LineIdProperty = P<GluePatrolInspCriteria>.RegisterRefId(e => e.LineId, ReferenceType.Default);
        public double? LineId
        {
            get { return GetRefNullableId(LineIdProperty); }
            set { SetRefNullableId(LineIdProperty, value); }
        }
        
        /// <summary>
        /// Registered against LineIdProperty, so Line and LineId are two views of one reference:
        /// the entity goes through GetRefEntity/SetRefEntity while the id stays the stored key.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> LineProperty = P<GluePatrolInspCriteria>.RegisterRef(e => e.Line, LineIdProperty);
        public WipResource Line
        {
            get { return GetRefEntity(LineProperty); }
            set { SetRefEntity(LineProperty, value); }
        }

        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<GluePatrolInspCriteria>.RegisterRefId(e => e.InspectorId, ReferenceType.Default);
        public double? InspectorId
        {
            get { return GetRefNullableId(InspectorIdProperty); }
            set { SetRefNullableId(InspectorIdProperty, value); }
        }
        
        /// <summary>
        /// Bound to InspectorIdProperty, so reading or setting Inspector works through the same
        /// reference that InspectorId exposes as a nullable id.
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<GluePatrolInspCriteria>.RegisterRef(e => e.Inspector, InspectorIdProperty);
        public Employee Inspector
        {
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        [Label("草丝名称")]
        public static readonly Property<string> SilkNameProperty = P<GluePatrolInspCriteria>.Register(e => e.SilkName);
        public string SilkName
        {
            get { return GetProperty(SilkNameProperty); }
            set { SetProperty(SilkNameProperty, value); }
        }

        /// <summary>
        /// The service container is cast to IServiceResolver to reach Resolve&lt;T&gt;. The
        /// controller is resolved on each fetch rather than stored in a field, and the criteria
        /// instance itself is passed as the query argument.
        /// </summary>
        protected override EntityList Fetch()
        {
            return ((IServiceResolver)AppRuntime.Service).Resolve<GluePatrolInspController>().GetList(this);            
        }
    }
}
