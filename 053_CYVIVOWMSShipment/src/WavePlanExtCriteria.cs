/*
 * Defines a query-criteria object for wave plans that a sowing task console fills in and that then
 * loads its own results. Each filter value sits in a registered domain property rather than a
 * plain field, and is read and written through GetProperty and SetProperty. Warehouse and creator
 * are each held as a nullable id paired with a reference property for the entity. When the
 * framework fetches, the criteria object passes itself to WavePlanExtController, which produces
 * the entity list.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.Warehouses;
using System;

namespace CYVIVO.WMS.Shipment
{
	/// <summary>
	/// QueryEntity and Serializable mark this class as a query object, so its property values
	/// travel together as one filter.
	/// </summary>
	[QueryEntity]
	[Label("播种任务台查询实体")]
	[Serializable]
	public class WavePlanExtCriteria:CYVIVO.Domain.Criteria
	{
		public WavePlanExtCriteria()
		{
            // CreateDate is created here so that a new criteria object never holds a null range
            // before the user picks dates.
            CreateDate = new DateRange();
            // Day precision means the range compares whole days rather than times of day.
            CreateDate.DateTimePart = CYVIVO.ObjectModel.DateTimePart.Day;
            CreateDate.DateRangeType = CYVIVO.ObjectModel.DateRangeType.Closed;
		}
		
		//波次计划编码 [Property]
        [Label("波次计划编码")]
        public static readonly CYVIVO.Domain.Property<string> WavePlanCodeProperty = P<WavePlanExtCriteria>.Register<string>(e => e.WavePlanCode);
        public string WavePlanCode
        {
            get { return GetProperty(WavePlanCodeProperty); }
            set { this.SetProperty(WavePlanCodeProperty, value); }
        }

		//仓库
        [Label("仓库")]
        public static readonly CYVIVO.Domain.IRefIdProperty WarehouseIdProperty = P<WavePlanExtCriteria>.RegisterRefId<double>(e => e.WarehouseId);
        /// <summary>
        /// The id is nullable, so null means no warehouse has been chosen, while zero is a real id
        /// value.
        /// </summary>
        public double? WarehouseId
        {
            get { return GetRefNullableId(WarehouseIdProperty); }
            set { SetRefNullableId(WarehouseIdProperty, value); }
        }
        /// <summary>
        /// Registering the entity reference against WarehouseIdProperty ties the two together, so
        /// Warehouse and WarehouseId read the same reference.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<Warehouse> WarehouseProperty = P<WavePlanExtCriteria>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return this.GetRefEntity(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }

		//发运单号 [Property]
        [Label("发运单号")]
        public static readonly CYVIVO.Domain.Property<string> ShippingOrderNoProperty = P<WavePlanExtCriteria>.Register<string>(e => e.ShippingOrderNo);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
            set { this.SetProperty(ShippingOrderNoProperty, value); }
        }

		//播种工位 [Property]
        [Label("播种工位")]
        public static readonly CYVIVO.Domain.Property<string> SowStationCodeProperty = P<WavePlanExtCriteria>.Register<string>(e => e.SowStationCode);
        public string SowStationCode
        {
            get { return GetProperty(SowStationCodeProperty); }
            set { this.SetProperty(SowStationCodeProperty, value); }
        }

		//物料编码 [Property]
        [Label("物料编码")]
        public static readonly CYVIVO.Domain.Property<string> ItemCodeProperty = P<WavePlanExtCriteria>.Register<string>(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { this.SetProperty(ItemCodeProperty, value); }
        }

		//批次 [Property]
        [Label("批次")]
        public static readonly CYVIVO.Domain.Property<string> LotCodeProperty = P<WavePlanExtCriteria>.Register<string>(e => e.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }

		//创建时间 [Property]
        [Label("创建时间")]
        public static readonly CYVIVO.Domain.Property<DateRange> CreateDateProperty = P<WavePlanExtCriteria>.Register<DateRange>(e => e.CreateDate);
        /// <summary>
        /// The getter can still return null if a caller sets CreateDate to null after construction.
        /// </summary>
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

		//创建人
        [Label("创建人")]
        public static readonly CYVIVO.Domain.IRefIdProperty CreateByIdProperty = P<WavePlanExtCriteria>.RegisterRefId<double>(e => e.CreateById);
        /// <summary>
        /// The creator filter uses the same nullable-id pattern as the warehouse, with null meaning
        /// no creator is set.
        /// </summary>
        public double? CreateById
        {
            get { return GetRefNullableId(CreateByIdProperty); }
            set { SetRefNullableId(CreateByIdProperty, value); }
        }
        /// <summary>
        /// CreateBy is bound to CreateByIdProperty in the same way that Warehouse is bound to
        /// WarehouseIdProperty.
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<Employee> CreateByProperty = P<WavePlanExtCriteria>.RegisterRef(e => e.CreateBy, CreateByIdProperty);
        public CYVIVO.Resources.Employees.Employee CreateBy
        {
            get { return this.GetRefEntity(CreateByProperty); }
            set { this.SetRefEntity(CreateByProperty, value); }
        }

        protected override CYVIVO.Domain.EntityList Fetch()
        {
            // The controller is resolved from the service container on each fetch, and this
            // criteria object is passed whole, so every filter value set above is available to
            // GetWavePlanExtData.
            return AppRuntime.Service.Resolve<WavePlanExtController>().GetWavePlanExtData(this);
        }
	}
}
