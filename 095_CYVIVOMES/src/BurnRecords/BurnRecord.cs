/*
 * Defines the root entity for a burn information record, persisted to MES_BURN_RECORD. It uses the
 * same pattern of static descriptors registered through P<BurnRecord>, with instance properties
 * reading and writing through them. The record links to a work order, item, station and operating
 * employee, and stores brand, model, sale area, register requirement, package, SN and operate
 * time. A second group of getter-only properties is registered with RegisterView along navigation
 * paths, so work order number, item code and name, station name and operator name follow the
 * referenced entities rather than being set on this record. BurnRecordConfig maps all properties
 * to the table and enables phantoms.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.MetaModel;
using CYVIVO.Items;
using CYVIVO.Items.Items;
using CYVIVO.Interfaces;
using CYVIVO.Core.WorkOrders;
using CYVIVO.MES;
using CYVIVO.ESop;
using CYVIVO.Resources;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech;
using CYVIVO.Tech.Processs;
using CYVIVO.WMS;
using CYVIVO.Tech.Stations;
using CYVIVO.Commom.Entities;

namespace CYVIVO.MES.BurnRecords
{
    /// <summary>
    /// Shares most field names and length limits with BurnPendingRecord, but OperatorById is a
    /// reference to Employee here and the time field is a nullable OperateTime.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ObjectModel.Label("烧录信息记录")]
    [CriteriaQuery]
    public class BurnRecord : DataEntity
    {
        /// <summary>
        /// Public key string; nothing in this class reads it, and its name pairs it with the
        /// RegisterRequire field below.
        /// </summary>
        public static readonly string CatalogRegisterRequire = "BURN_REGISTER_REQUIRE";

        #region 关联属性
        /// <summary>
        /// 工单
        /// </summary>
        [ObjectModel.Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<BurnRecord>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Uses GetRefId/SetRefId, while StationId and OperatorById use the nullable accessor pair.
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered against WorkOrderIdProperty, so the navigation and the WorkOrderNo view both
        /// resolve through the same id.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
            P<BurnRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);
        public WorkOrder WorkOrder
        {
            get { return this.GetRefEntity<WorkOrder>(WorkOrderProperty); }
            set { this.SetRefEntity(WorkOrderProperty, value); }
        }
        #endregion

        #region 关联属性 - 物料
        /// <summary>
        /// 物料
        /// </summary>
        [ObjectModel.Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<BurnRecord>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        public double? ItemId
        {
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Bound to ItemIdProperty; ItemCode and ItemName below are read along this link.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<BurnRecord>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return this.GetRefEntity<Item>(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }
        #endregion

        /// <summary>
        /// 品牌
        /// </summary>
        [ObjectModel.Label("品牌")]
        [MaxLength(100)]
        public static readonly Property<string> BrandProperty = P<BurnRecord>.Register(e => e.Brand);
        public string Brand
        {
            get { return this.GetProperty(BrandProperty); }
            set { this.SetProperty(BrandProperty, value); }
        }

        /// <summary>
        /// 型号
        /// </summary>
        [ObjectModel.Label("型号")]
        [MaxLength(100)]
        public static readonly Property<string> ModelProperty = P<BurnRecord>.Register(e => e.Model);
        public string Model
        {
            get { return this.GetProperty(ModelProperty); }
            set { this.SetProperty(ModelProperty, value); }
        }

        /// <summary>
        /// 销售区域
        /// </summary>
        [ObjectModel.Label("销售区域")]
        public static readonly Property<SaleAreaType?> SaleAreaProperty = P<BurnRecord>.Register(p => p.SaleArea);
        /// <summary>
        /// Nullable enum, so the sale area may be absent; there is no length limit as it is not a
        /// string.
        /// </summary>
        public SaleAreaType? SaleArea
        {
            get { return this.GetProperty(SaleAreaProperty); }
            set { this.SetProperty(SaleAreaProperty, value); }
        }

        /// <summary>
        /// 注册要求
        /// </summary>
        [ObjectModel.Label("注册要求")]
        [MaxLength(40)]
        public static readonly Property<string> RegisterRequireProperty = P<BurnRecord>.Register(e => e.RegisterRequire);
        /// <summary>
        /// Limited to 40 characters, less than the 100 allowed for the other strings here.
        /// </summary>
        public string RegisterRequire
        {
            get { return this.GetProperty(RegisterRequireProperty); }
            set { this.SetProperty(RegisterRequireProperty, value); }
        }

        /// <summary>
        /// 锉套餐
        /// </summary>
        [ObjectModel.Label("锉套餐")]
        [MaxLength(100)]
        public static readonly Property<string> FilePackageProperty = P<BurnRecord>.Register(e => e.FilePackage);
        public string FilePackage
        {
            get { return this.GetProperty(FilePackageProperty); }
            set { this.SetProperty(FilePackageProperty, value); }
        }

        /// <summary>
        /// SN
        /// </summary>
        [ObjectModel.Label("SN")]
        [MaxLength(100)]
        public static readonly Property<string> SnProperty = P<BurnRecord>.Register(e => e.Sn);
        public string Sn
        {
            get { return this.GetProperty(SnProperty); }
            set { this.SetProperty(SnProperty, value); }
        }

        #region 关联属性 - 操作工位
        /// <summary>
        /// 操作工位
        /// </summary>
        [ObjectModel.Label("操作工位")]
        public static readonly IRefIdProperty StationIdProperty = P<BurnRecord>.RegisterRefId<double>(e => e.StationId, ReferenceType.Normal);
        /// <summary>
        /// Nullable id accessors; StationName follows the Station reached through this id.
        /// </summary>
        public double? StationId
        {
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }

        public static readonly RefEntityProperty<Station> StationProperty =
            P<BurnRecord>.RegisterRef(e => e.Station, StationIdProperty);
        public Station Station
        {
            get { return this.GetRefEntity<Station>(StationProperty); }
            set { this.SetRefEntity(StationProperty, value); }
        }
        #endregion

        #region 关联属性 - 操作人
        /// <summary>
        /// 操作人
        /// </summary>
        [ObjectModel.Label("操作人")]
        public static readonly IRefIdProperty OperatorByIdProperty = P<BurnRecord>.RegisterRefId<double>(e => e.OperatorById, ReferenceType.Normal);
        /// <summary>
        /// Registered as a reference, so OperatorBy and OperatorByName can resolve the Employee; in
        /// BurnPendingRecord the same name holds only a number.
        /// </summary>
        public double? OperatorById
        {
            get { return (double?)GetRefNullableId(OperatorByIdProperty); }
            set { SetRefNullableId(OperatorByIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> OperatorByProperty =
            P<BurnRecord>.RegisterRef(e => e.OperatorBy, OperatorByIdProperty);
        public Employee OperatorBy
        {
            get { return this.GetRefEntity<Employee>(OperatorByProperty); }
            set { this.SetRefEntity(OperatorByProperty, value); }
        }
        #endregion

        /// <summary>
        /// 操作时间
        /// </summary>
        [ObjectModel.Label("操作时间")]
        public static readonly Property<DateTime?> OperateTimeProperty = P<BurnRecord>.Register(e => e.OperateTime);
        /// <summary>
        /// Nullable, so a record can exist without an operate time.
        /// </summary>
        public DateTime? OperateTime
        {
            get { return this.GetProperty(OperateTimeProperty); }
            set { this.SetProperty(OperateTimeProperty, value); }
        }

        #region 查询字段

        /// <summary>
        /// 工单号
        /// </summary>
        [ObjectModel.Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<BurnRecord>.RegisterView(e => e.WorkOrderNo, p => p.WorkOrder.No);
        /// <summary>
        /// Getter-only view along WorkOrder.No. For example, if WorkOrderId points to a work order
        /// whose No is "WO-1", this reads "WO-1". To change it, change WorkOrderId or the work
        /// order itself, not this record.
        /// </summary>
        public string WorkOrderNo
        {
            get { return GetProperty(WorkOrderNoProperty); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [ObjectModel.Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<BurnRecord>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Follows Item.Code, so it changes whenever ItemId points at a different item.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [ObjectModel.Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<BurnRecord>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// Read through the same Item link as ItemCode, so the two always describe the same item.
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 操作工位名称
        /// </summary>
        [ObjectModel.Label("操作工位名称")]
        public static readonly Property<string> StationNameProperty = P<BurnRecord>.RegisterView(e => e.StationName, p => p.Station.Name);
        /// <summary>
        /// Follows Station.Name through StationId and has no setter of its own.
        /// </summary>
        public string StationName
        {
            get { return GetProperty(StationNameProperty); }
        }

        /// <summary>
        /// 操作人名称
        /// </summary>
        [ObjectModel.Label("操作人名称")]
        public static readonly Property<string> OperatorByNameProperty = P<BurnRecord>.RegisterView(e => e.OperatorByName, p => p.OperatorBy.Name);
        /// <summary>
        /// Only possible because OperatorById is a reference here; it reads Name from the linked
        /// Employee.
        /// </summary>
        public string OperatorByName
        {
            get { return GetProperty(OperatorByNameProperty); }
        }
        #endregion
    }

    /// <summary>
    /// Maps every registered property, including the view group, through MapAllProperties onto
    /// MES_BURN_RECORD.
    /// </summary>
    class BurnRecordConfig : EntityConfig<BurnRecord>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("MES_BURN_RECORD").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
