/*
 * Query entity for the production lot list. Fetch passes the whole criteria object to
 * ProductLotController.GetProductLots, and that controller builds the result list from these
 * fields. The work order, product, process and machine filters each have a nullable id property
 * and a reference property registered against that id. Reading or writing either side of a pair
 * uses the same stored id. The other filters are the note number, color masterbatch number,
 * production lot, stock lot and year.
 */
using System;
using System.ComponentModel.DataAnnotations;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.ObjectModel;
using CYVIVO.MES.WorkOrders;
using CYVIVO.Items;
using CYVIVO.Tech;
using CYVIVO.Resources;
using CYVIVO.Tech.Processs;
using CYVIVO.Resources.WipResources;
using CYVIVO.Core;


namespace CYVIVO.MES.ProductionNotes.ProductLots
{
    /// <summary>
    /// 生产批次列表 查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("生产批次列表 查询实体")]
    public class ProductLotCriteria : Criteria
    {
		/// <summary>
        /// 生成查询列表
        /// </summary>
        protected override EntityList Fetch()
        {
            // Only the criteria object itself is passed, so the controller reads every filter
            // value from it; a new filter property has no effect until the controller uses it.
            return AppRuntime.Service.Resolve<ProductLotController>().GetProductLots(this);
        }

		/// <summary>
        /// 工单Id
        /// </summary>
        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<ProductLotCriteria>.RegisterRefId<double>(e => e.WorkOrderId);

        /// <summary>
        /// 工单
        /// </summary>
        public double? WorkOrderId
        {
            // Being nullable, the work order id can stay unset; the WorkOrder property below is
            // bound to this id.
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered with WorkOrderIdProperty, so assigning a WorkOrder entity stores its id here,
        /// and reading it resolves the entity from that id.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<ProductLotCriteria>.RegisterRef<WorkOrder>(e => e.WorkOrder, WorkOrderIdProperty);

        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }
        
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<ProductLotCriteria>.Register(e => e.ProductionNoteNo);

        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            // The production note is filtered by number as a free string, not through a reference
            // to a note.
            get { return GetProperty(ProductionNoteNoProperty); }
            set { this.SetProperty(ProductionNoteNoProperty, value); }
        }
		/// <summary>
        /// 产品Id
        /// </summary>
        [Label("产品编码")]
        public static readonly IRefIdProperty ProductIdProperty = P<ProductLotCriteria>.RegisterRefId<double>(e => e.ProductId);

        /// <summary>
        /// 产品
        /// </summary>
        public double? ProductId
        {
            get { return GetRefNullableId(ProductIdProperty); }
            set { SetRefNullableId(ProductIdProperty, value); }
        }

        /// <summary>
        /// The product reference is bound to ProductIdProperty, whose label is "产品编码", so the
        /// product filter is labelled with the code.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductLotCriteria>.RegisterRef<Item>(e => e.Product, ProductIdProperty);

        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }
        /// <summary>
        /// 工序Id
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<ProductLotCriteria>.RegisterRefId<double>(e => e.ProcessId);

        /// <summary>
        /// 工序
        /// </summary>
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// Bound to ProcessIdProperty in the same way as the other reference pairs.
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProductLotCriteria>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);

        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }
        /// <summary>
        /// 机台Id
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProductLotCriteria>.RegisterRefId<double>(e => e.MachineId);

        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProductLotCriteria>.RegisterRef<WipResource>(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// 机台号
        /// </summary>
        public double? MachineId
        {
            // The machine id and the WipResource reference registered above share one stored id,
            // and both property registrations carry the same label.
            get { return GetRefNullableId(MachineIdProperty); }
            set { SetRefNullableId(MachineIdProperty, value); }
        }

        /// <summary>
        /// 机台号
        /// </summary>
        public WipResource Machine
        {
            // Resolves the WipResource from the MachineId value.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }
        
        /// <summary>
        /// 色母号
        /// </summary>
        [Label("色母号")]
        public static readonly Property<string> ColorMotherProperty = P<ProductLotCriteria>.Register(e => e.ColorMother);

        /// <summary>
        /// 色母号
        /// </summary>
        public string ColorMother
        {
            // Color masterbatch number, passed to the controller as a free string.
            get { return GetProperty(ColorMotherProperty); }
            set { this.SetProperty(ColorMotherProperty, value); }
        }
        
        /// <summary>
        /// 生产批次
        /// </summary>
        [Label("生产批次")]
        public static readonly Property<string> LotProperty = P<ProductLotCriteria>.Register(e => e.Lot);

        /// <summary>
        /// 生产批次
        /// </summary>
        public string Lot
        {
            // Lot is the production lot and OnhandLot is the stock lot; they are separate filters
            // on different lot numbers.
            get { return GetProperty(LotProperty); }
            set { this.SetProperty(LotProperty, value); }
        }
        
        /// <summary>
        /// 库存批次
        /// </summary>
        [Label("库存批次")]
        public static readonly Property<string> OnhandLotProperty = P<ProductLotCriteria>.Register(e => e.OnhandLot);

        /// <summary>
        /// 库存批次
        /// </summary>
        public string OnhandLot
        {
            get { return GetProperty(OnhandLotProperty); }
            set { this.SetProperty(OnhandLotProperty, value); }
        }
        
        /// <summary>
        /// 年度
        /// </summary>
        [Label("年度")]
        public static readonly Property<int?> YearProperty = P<ProductLotCriteria>.Register(e => e.Year);

        /// <summary>
        /// 年度
        /// </summary>
        public int? Year
        {
            // A nullable int, so no year has to be set.
            get { return GetProperty(YearProperty); }
            set { this.SetProperty(YearProperty, value); }
        }
        
    }
}
