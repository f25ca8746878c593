/*
 * Declares two root entities for records received from ERP and maps each to its own table.
 * ErpWorkOrder holds the order number, the planned start and end dates, and an optional reference
 * to ErpSaleOrder. ErpSaleOrder registers no properties of its own, so it carries only what
 * DataEntity provides. Both configs map every registered property and enable phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// ERP工单：从ERP下载的工单，MES工单按 ErpWorkOrderId 引用它
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ERP工单")]
    [DisplayMember(nameof(No))]
    public class ErpWorkOrder : DataEntity
    {
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> NoProperty = P<ErpWorkOrder>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 计划开始日期
        /// </summary>
        [Label("计划开始日期")]
        public static readonly Property<DateTime> PlanBeginDateProperty = P<ErpWorkOrder>.Register(e => e.PlanBeginDate);
        /// <summary>
        /// Non-nullable DateTime, so the planned dates have no "absent" state, unlike the sales
        /// order reference.
        /// </summary>
        public DateTime PlanBeginDate
        {
            get { return GetProperty(PlanBeginDateProperty); }
            set { SetProperty(PlanBeginDateProperty, value); }
        }

        /// <summary>
        /// 计划完成日期
        /// </summary>
        [Label("计划完成日期")]
        public static readonly Property<DateTime> PlanEndDateProperty = P<ErpWorkOrder>.Register(e => e.PlanEndDate);
        public DateTime PlanEndDate
        {
            get { return GetProperty(PlanEndDateProperty); }
            set { SetProperty(PlanEndDateProperty, value); }
        }

        /// <summary>
        /// ERP订单
        /// </summary>
        [Label("ERP订单")]
        public static readonly IRefIdProperty ErpSaleOrderIdProperty = P<ErpWorkOrder>.RegisterRefId(e => e.ErpSaleOrderId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so an ERP work order can be stored without a linked sales order.
        /// </summary>
        public double? ErpSaleOrderId
        {
            get { return (double?)GetRefNullableId(ErpSaleOrderIdProperty); }
            set { SetRefNullableId(ErpSaleOrderIdProperty, value); }
        }
        public static readonly RefEntityProperty<ErpSaleOrder> ErpSaleOrderProperty = P<ErpWorkOrder>.RegisterRef(e => e.ErpSaleOrder, ErpSaleOrderIdProperty);
        public ErpSaleOrder ErpSaleOrder
        {
            get { return GetRefEntity(ErpSaleOrderProperty); }
            set { SetRefEntity(ErpSaleOrderProperty, value); }
        }
    }

    /// <summary>
    /// ERP工单映射到表 ERP_WO
    /// </summary>
    internal class ErpWorkOrderConfig : EntityConfig<ErpWorkOrder>
    {
        /// <summary>
        /// MapAllProperties maps every property registered on ErpWorkOrder, so a property added to
        /// the class is mapped to ERP_WO as well.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("ERP_WO").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// ERP订单：从ERP下载的销售订单，ERP工单与MES工单按 ErpSaleOrderId 引用它
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ERP订单")]
    public class ErpSaleOrder : DataEntity
    {
    }

    /// <summary>
    /// ERP订单映射到表 ERP_SO
    /// </summary>
    internal class ErpSaleOrderConfig : EntityConfig<ErpSaleOrder>
    {
        /// <summary>
        /// Same mapping pattern as ErpWorkOrderConfig, applied to the sales order entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("ERP_SO").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
