/*
 * Holds the filter values for the sluggish on-hand summary: warehouse, item type, item, lot code,
 * sluggish level, lot and a date range. The constructor sets the date range to today. Fetch passes
 * the whole object to the statistics controller, whose GetSluggishOnhandList call returns the
 * rows.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.Common.Prints;

//排除下面类型的编译警告

#pragma warning disable CS0649
#pragma warning disable CS0169
#pragma warning disable CS1591
namespace CYVIVO.WMS.Statistics.Sluggish
{
	using System;
    using CYVIVO.Services;
	using CYVIVO.Common.Properties;
	using CYVIVO.ObjectModel;
	using CYVIVO.Domain;
	using CYVIVO.MetaModel;
	using CYVIVO.Domain.Query;


    [CYVIVO.ObjectModel.Label("呆滞库存汇总清单查询实体")]
    [System.SerializableAttribute()]
    [QueryEntity()]
    public class SluggishOnhandListCriteria : CYVIVO.Domain.Criteria
    {
        /// <summary>
        /// A new criteria starts with a date range of today, so Date is never null right after
        /// construction. A query that never touches Date still carries that range.
        /// </summary>
        public SluggishOnhandListCriteria()
		{
			#region ConstructContent
			
			this.Date = new DateRange();
			this.Date.DateRangeType = CYVIVO.ObjectModel.DateRangeType.Today;
			#endregion ConstructContent
        }

        
        /// <summary>
        /// The ids are nullable doubles, so each reference filter can be left unset. Unlike the
        /// entity, this getter reads the id with GetRefId and then casts it to a nullable double.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("仓库")]
        public static readonly CYVIVO.Domain.IRefIdProperty WarehouseIdProperty = P<SluggishOnhandListCriteria>.RegisterRefId<System.Double>(e => e.WarehouseId, Domain.ReferenceType.Master);

        public System.Nullable<System.Double> WarehouseId
        {
            get { return (System.Nullable<System.Double>)this.GetRefId(WarehouseIdProperty); }
            set { this.SetRefId(WarehouseIdProperty, value); }
        }

        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Warehouses.Warehouse> WarehouseProperty = P<SluggishOnhandListCriteria>.RegisterRef<CYVIVO.Warehouses.Warehouse>(e => e.Warehouse, WarehouseIdProperty);

        public CYVIVO.Warehouses.Warehouse Warehouse
        {
            get { return this.GetRefEntity<CYVIVO.Warehouses.Warehouse>(WarehouseProperty); }
            set { this.SetRefEntity(WarehouseProperty, value); }
        }
        
        /// <summary>
        /// This property is nullable so the item type filter can be left empty, while the entity's
        /// ItemType view always holds a value.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("基本分类")]
        public static readonly CYVIVO.Domain.Property<System.Nullable<CYVIVO.Items.ItemType>> ItemTypeProperty = P<SluggishOnhandListCriteria>.Register<System.Nullable<CYVIVO.Items.ItemType>>(e => e.ItemType);

        public System.Nullable<CYVIVO.Items.ItemType> ItemType
        {
            get { return this.GetProperty<System.Nullable<CYVIVO.Items.ItemType>>(ItemTypeProperty); }
            set { this.SetProperty(ItemTypeProperty, value); }
        }
        
        [global::CYVIVO.ObjectModel.Label("物料")]
        public static readonly CYVIVO.Domain.IRefIdProperty ItemIdProperty = P<SluggishOnhandListCriteria>.RegisterRefId<System.Double>(e => e.ItemId, Domain.ReferenceType.Master);

        public System.Nullable<System.Double> ItemId
        {
            get { return (System.Nullable<System.Double>)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }

        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<SluggishOnhandListCriteria>.RegisterRef<CYVIVO.Items.Item>(e => e.Item, ItemIdProperty);

        public CYVIVO.Items.Item Item
        {
            get { return this.GetRefEntity<CYVIVO.Items.Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        
        /// <summary>
        /// The lot code is plain text kept beside the LotId reference, so a caller can supply
        /// either a code string or a chosen Lot entity.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("批次号")]
        public static readonly CYVIVO.Domain.Property<string> LotCodeProperty = P<SluggishOnhandListCriteria>.Register<System.String>(e => e.LotCode);

        public string LotCode
        {
            get { return this.GetProperty<string>(LotCodeProperty); }
            set { this.SetProperty(LotCodeProperty, value); }
        }
        
        /// <summary>
        /// SluggishOnhandList has no level property. This value only takes effect through the code
        /// that receives the criteria in Fetch.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("呆滞等级")]
        public static readonly CYVIVO.Domain.Property<System.Nullable<SluggishLevel>> SluggishLevelProperty = P<SluggishOnhandListCriteria>.Register<System.Nullable<SluggishLevel>>(e => e.SluggishLevel);

        public System.Nullable<SluggishLevel> SluggishLevel
        {
            get { return this.GetProperty<System.Nullable<SluggishLevel>>(SluggishLevelProperty); }
            set { this.SetProperty(SluggishLevelProperty, value); }
        }
        
        [global::CYVIVO.ObjectModel.Label("批次")]
        public static readonly CYVIVO.Domain.IRefIdProperty LotIdProperty = P<SluggishOnhandListCriteria>.RegisterRefId<System.Double>(e => e.LotId, Domain.ReferenceType.Master);

        public System.Nullable<System.Double> LotId
        {
            get { return (System.Nullable<System.Double>)this.GetRefId(LotIdProperty); }
            set { this.SetRefId(LotIdProperty, value); }
        }

        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Inventory.Commom.Lot> LotProperty = P<SluggishOnhandListCriteria>.RegisterRef<CYVIVO.Inventory.Commom.Lot>(e => e.Lot, LotIdProperty);

        public CYVIVO.Inventory.Commom.Lot Lot
        {
            get { return this.GetRefEntity<CYVIVO.Inventory.Commom.Lot>(LotProperty); }
            set { this.SetRefEntity(LotProperty, value); }
        }
        
        /// <summary>
        /// The range is filled by the constructor and has the same label as the entity's
        /// LotLotAtt03 view.
        /// </summary>
        [global::CYVIVO.ObjectModel.Label("收货日期")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.ObjectModel.DateRange> DateProperty = P<SluggishOnhandListCriteria>.Register<CYVIVO.ObjectModel.DateRange>(e => e.Date);

        public CYVIVO.ObjectModel.DateRange Date
        {
            get { return this.GetProperty<CYVIVO.ObjectModel.DateRange>(DateProperty); }
            set { this.SetProperty(DateProperty, value); }
        }

        /// <summary>
        /// Fetch does no filtering itself. It resolves StatisticsController from AppRuntime.Service
        /// and returns whatever GetSluggishOnhandList builds from this criteria, so every filter
        /// above reaches the data only through that call.
        /// </summary>
        protected override CYVIVO.Domain.EntityList Fetch()
        {
            #region CustomizedFetch


            return AppRuntime.Service.Resolve<StatisticsController>().GetSluggishOnhandList(this);
            #endregion CustomizedFetch
        }
    }

}
#pragma warning restore CS0169
#pragma warning restore CS0649
#pragma warning restore CS1591
