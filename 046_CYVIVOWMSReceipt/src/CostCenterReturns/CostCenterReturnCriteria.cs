/*
 * Holds the search filters for the cost-center return list as managed properties, each registered
 * once as a static property and read or written through GetProperty/SetProperty or the
 * reference-id helpers. Reference filters come in pairs: a nullable double id property and an
 * entity property registered against that id, so setting either side describes the same reference.
 * Fetch hands the whole object to CostCenterReturnController.GetCostCenterReturn, which reads the
 * filters it applies and turns them into joins and conditions. A null or empty value means the
 * matching filter is not applied.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.WMS.Receipt.CostCenterReturns.Enums;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.CostCenterApplys.Enums;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;

namespace CYVIVO.WMS.Receipt.CostCenterReturns
{
    /// <summary>
    /// QueryEntity marks the class as a query object, and Serializable lets the criteria be
    /// serialized.
    /// </summary>
    [QueryEntity]
    [Serializable]
    public class CostCenterReturnCriteria : Criteria
    {
        /// <summary>
        /// ASN单号
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<CostCenterReturnCriteria>.Register<string>(e => e.AsnNo);
        /// <summary>
        /// The controller treats a null or empty string as "no filter" through IsNullOrEmpty.
        /// </summary>
        public string AsnNo
        {
            get { return this.GetProperty<string>(AsnNoProperty); }
            set { this.SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// 相关单号
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> CorrelationNoProperty = P<CostCenterReturnCriteria>.Register<string>(e => e.CorrelationNo);
        public string CorrelationNo
        {
            get { return this.GetProperty<string>(CorrelationNoProperty); }
            set { this.SetProperty(CorrelationNoProperty, value); }
        }

        /// <summary>
        /// 来源单号
        /// </summary>
        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<CostCenterReturnCriteria>.Register<string>(e => e.SourceNo);
        public string SourceNo
        {
            get { return this.GetProperty<string>(SourceNoProperty); }
            set { this.SetProperty(SourceNoProperty, value); }
        }
        
        /// <summary>
        ///成本中心
        /// </summary>
        [Label("成本中心")]
        public static readonly IRefIdProperty CostCenterIdProperty = P<CostCenterReturnCriteria>.RegisterRefId<double>(e => e.CostCenterId);
        /// <summary>
        /// The id is registered as double but exposed as double?, so null means no cost-center
        /// filter.
        /// </summary>
        public double? CostCenterId
        {
            // GetRefId's result is cast to double? before it is returned.
            get { return (double?)GetRefId(CostCenterIdProperty); }
            set { SetRefId(CostCenterIdProperty, value); }
        }
        /// <summary>
        /// Registered against CostCenterIdProperty, so the CostCenter entity and CostCenterId stand
        /// for one reference.
        /// </summary>
        public static readonly RefEntityProperty<CostCenter> CostCenterProperty = P<CostCenterReturnCriteria>.RegisterRef<CostCenter>(e => e.CostCenter, CostCenterIdProperty);
        public CostCenter CostCenter
        {
            get { return GetRefEntity<CostCenter>(CostCenterProperty); }
            set { SetRefEntity(CostCenterProperty, value); }
        }

        /// <summary>
        /// 备货进度
        /// </summary>
        [Label("备货进度")]
        public static readonly Property<StockPresentType?> StockPresentTypeProperty = P<CostCenterReturnCriteria>.Register<StockPresentType?>(e => e.StockPresentType);
        /// <summary>
        /// A nullable enum; null leaves progress unfiltered.
        /// </summary>
        public StockPresentType? StockPresentType
        {
            get { return this.GetProperty<StockPresentType?>(StockPresentTypeProperty); }
            set { this.SetProperty(StockPresentTypeProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<CostCenterReturnCriteria>.RegisterRefId<double>(e => e.ItemId);
        /// <summary>
        /// When set, the controller matches headers through their detail rows' ItemId.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Bound to ItemIdProperty in the same id/entity pairing as CostCenter.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<CostCenterReturnCriteria>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 收货仓库
        /// </summary>
        [Label("收货仓库")]
        public static readonly IRefIdProperty ReceivingWarehouseIdProperty = P<CostCenterReturnCriteria>.RegisterRefId<double>(e => e.ReceivingWarehouseId);
        public double? ReceivingWarehouseId
        {
            // Read and written through GetRefNullableId/SetRefNullableId, whereas CostCenterId and
            // ItemId use GetRefId/SetRefId.
            get { return (double?)GetRefNullableId(ReceivingWarehouseIdProperty); }
            set { SetRefNullableId(ReceivingWarehouseIdProperty, value); }
        }
        /// <summary>
        /// Bound to ReceivingWarehouseIdProperty, which the controller compares with the header's
        /// ReceivingWarehouseId.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> ReceivingWarehouseProperty = P<CostCenterReturnCriteria>.RegisterRef<Warehouse>(e => e.ReceivingWarehouse, ReceivingWarehouseIdProperty);
        public Warehouse ReceivingWarehouse
        {
            get { return GetRefEntity<Warehouse>(ReceivingWarehouseProperty); }
            set { SetRefEntity(ReceivingWarehouseProperty, value); }
        }


        /// <summary>
        /// Asn状态
        /// </summary>
        [Label("Asn状态")]
        public static readonly Property<AsnState?> AsnStateProperty = P<CostCenterReturnCriteria>.Register<AsnState?>(e => e.AsnState);
        /// <summary>
        /// A nullable enum; null means no state filter.
        /// </summary>
        public AsnState? AsnState
        {
            get { return this.GetProperty<AsnState?>(AsnStateProperty); }
            set { this.SetProperty(AsnStateProperty, value); }
        }

        /// <summary>
        /// 物料批次
        /// </summary>
        [Label("物料批次")]
        public static readonly Property<string> ItemLotProperty = P<CostCenterReturnCriteria>.Register<string>(e => e.ItemLot);
        /// <summary>
        /// The lot number is plain text; null or empty means no lot filter.
        /// </summary>
        public string ItemLot
        {
            get { return this.GetProperty<string>(ItemLotProperty); }
            set { this.SetProperty(ItemLotProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<CostCenterReturnCriteria>.RegisterRefId<double>(e => e.EmployeeId);
        /// <summary>
        /// The controller compares this value with CreateBy on the header, so it identifies the
        /// creator.
        /// </summary>
        public double? EmployeeId
        {
            get { return (double?)GetRefNullableId(EmployeeIdProperty); }
            set { SetRefNullableId(EmployeeIdProperty, value); }
        }
        /// <summary>
        /// Bound to EmployeeIdProperty, so picking an Employee sets the creator id.
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<CostCenterReturnCriteria>.RegisterRef<Employee>(e => e.Employee, EmployeeIdProperty);
        public Employee Employee
        {
            get { return GetRefEntity<Employee>(EmployeeProperty); }
            set { SetRefEntity(EmployeeProperty, value); }
        }

        /// <summary>
        /// 创建日期
        /// </summary>
        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<CostCenterReturnCriteria>.Register<DateRange>(e => e.CreateDate);
        /// <summary>
        /// The controller reads BeginValue and EndValue separately, and each bound is applied only
        /// when it has a value.
        /// </summary>
        public DateRange CreateDate
        {
            get { return this.GetProperty<DateRange>(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }
        /// <summary>
        /// Runs the query by passing this criteria to the controller, so the returned list depends
        /// entirely on GetCostCenterReturn.
        /// </summary>
        protected override EntityList Fetch()
        {
            return this.Resolve<CostCenterReturnController>().GetCostCenterReturn(this);
        }
    }
}
