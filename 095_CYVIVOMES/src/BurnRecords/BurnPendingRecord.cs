/*
 * Defines a persisted root entity that holds one pending burn record. The record links to a work
 * order, item, station, process and resource, and stores product details such as brand, model,
 * sale area, register requirement, package and SN. It also keeps who handled the record, when
 * configuration was sent and whether it has been reported. Each value is declared once as a static
 * property descriptor registered through P<BurnPendingRecord>, and its instance property reads and
 * writes only through that descriptor, which also carries the label and length attributes. Each
 * reference id is paired with a RefEntityProperty registered against it. BurnPendingRecordConfig
 * maps all registered properties to the MES_BURN_PENDING table and enables phantoms.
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
using Microsoft.Scripting.Utils;

namespace CYVIVO.MES.BurnRecords
{
    /// <summary>
    /// Mostly mirrors BurnRecord's fields, but adds dispatch task, process, resource, config-sent
    /// time and the reported flag, and keeps OperatorById as a plain number rather than a
    /// reference.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ObjectModel.Label("烧录记录")]
    [CriteriaQuery]
    public class BurnPendingRecord : DataEntity
    {
        #region 关联属性
        /// <summary>
        /// 工单
        /// </summary>
        [ObjectModel.Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<BurnPendingRecord>.RegisterRefId<double>(e => e.WorkOrderId, ReferenceType.Normal);
        /// <summary>
        /// Goes through GetRefId/SetRefId, while StationId, ProcessId and ResourceId below use the
        /// nullable variants, so a new reference should choose its accessor pair deliberately
        /// rather than copy one at random.
        /// </summary>
        public double? WorkOrderId
        {
            get { return (double?)GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Registered against WorkOrderIdProperty, so the WorkOrder it returns is the one
        /// identified by WorkOrderId.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty =
            P<BurnPendingRecord>.RegisterRef(e => e.WorkOrder, WorkOrderIdProperty);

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
        public static readonly IRefIdProperty ItemIdProperty = P<BurnPendingRecord>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Uses the same GetRefId/SetRefId pair as WorkOrderId, not the nullable pair used further
        /// down.
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Tied to ItemIdProperty, so Item always reflects whatever ItemId currently holds.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty =
            P<BurnPendingRecord>.RegisterRef(e => e.Item, ItemIdProperty);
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
        public static readonly Property<string> BrandProperty = P<BurnPendingRecord>.Register(e => e.Brand);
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
        public static readonly Property<string> ModelProperty = P<BurnPendingRecord>.Register(e => e.Model);
        public string Model
        {
            get { return this.GetProperty(ModelProperty); }
            set { this.SetProperty(ModelProperty, value); }
        }

        /// <summary>
        /// 销售区域
        /// </summary>
        [ObjectModel.Label("销售区域")]
        public static readonly Property<SaleAreaType?> SaleAreaProperty = P<BurnPendingRecord>.Register(p => p.SaleArea);
        /// <summary>
        /// Nullable enum, so a record can exist with no sale area; no MaxLength applies since it is
        /// not a string.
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
        public static readonly Property<string> RegisterRequireProperty = P<BurnPendingRecord>.Register(e => e.RegisterRequire);
        /// <summary>
        /// Capped at 40 characters, the tightest limit in this entity; the other string fields
        /// allow 100.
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
        public static readonly Property<string> FilePackageProperty = P<BurnPendingRecord>.Register(e => e.FilePackage);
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
        public static readonly Property<string> SnProperty = P<BurnPendingRecord>.Register(e => e.Sn);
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
        public static readonly IRefIdProperty StationIdProperty = P<BurnPendingRecord>.RegisterRefId<double>(e => e.StationId, ReferenceType.Normal);
        /// <summary>
        /// Read and written through the nullable id accessors, unlike WorkOrderId and ItemId.
        /// </summary>
        public double? StationId
        {
            get { return (double?)GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }

        public static readonly RefEntityProperty<Station> StationProperty =
            P<BurnPendingRecord>.RegisterRef(e => e.Station, StationIdProperty);
        public Station Station
        {
            get { return this.GetRefEntity<Station>(StationProperty); }
            set { this.SetRefEntity(StationProperty, value); }
        }
        #endregion

        /// <summary>
        /// 任务单
        /// </summary>
        [ObjectModel.Label("任务单")]
        public static readonly Property<double?> DispatchTaskIdProperty = P<BurnPendingRecord>.Register(e => e.DispatchTaskId);
        /// <summary>
        /// A plain double? value with no registered navigation entity, so loading the task it names
        /// is up to the caller.
        /// </summary>
        public double? DispatchTaskId
        {
            get { return this.GetProperty(DispatchTaskIdProperty); }
            set { this.SetProperty(DispatchTaskIdProperty, value); }
        }

        #region 关联属性 - 工序
        /// <summary>
        /// 工序
        /// </summary>
        [ObjectModel.Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<BurnPendingRecord>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            // Uses the nullable id accessors like StationId and ResourceId.
            get { return (double?)GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty =
            P<BurnPendingRecord>.RegisterRef(e => e.Process, ProcessIdProperty);
        public Process Process
        {
            get { return this.GetRefEntity<Process>(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
        #endregion

        /// <summary>
        /// 操作人
        /// </summary>
        [ObjectModel.Label("操作人")]
        public static readonly Property<double?> OperatorByIdProperty = P<BurnPendingRecord>.Register(e => e.OperatorById);
        /// <summary>
        /// Plain number, not a reference: BurnRecord registers the same name as a link to Employee,
        /// so copying between the two entities moves only the id value.
        /// </summary>
        public double? OperatorById
        {
            get { return this.GetProperty(OperatorByIdProperty); }
            set { this.SetProperty(OperatorByIdProperty, value); }
        }

        /// <summary>
        /// 配置下发时间
        /// </summary>
        [ObjectModel.Label("配置下发时间")]
        public static readonly Property<DateTime> ConfigSentTimeProperty = P<BurnPendingRecord>.Register(e => e.ConfigSentTime);
        /// <summary>
        /// Non-nullable DateTime, unlike BurnRecord.OperateTime, so a record cannot mark "not sent
        /// yet" with null.
        /// </summary>
        public DateTime ConfigSentTime
        {
            get { return this.GetProperty(ConfigSentTimeProperty); }
            set { this.SetProperty(ConfigSentTimeProperty, value); }
        }

        #region 关联属性 - 生产资源
        /// <summary>
        /// 生产资源
        /// </summary>
        [ObjectModel.Label("生产资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<BurnPendingRecord>.RegisterRefId<double>(e => e.ResourceId, ReferenceType.Normal);
        public double? ResourceId
        {
            // Nullable id accessors, paired with the WipResource navigation registered below.
            get { return (double?)GetRefNullableId(ResourceIdProperty); }
            set { SetRefNullableId(ResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> ResourceProperty =
            P<BurnPendingRecord>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return this.GetRefEntity<WipResource>(ResourceProperty); }
            set { this.SetRefEntity(ResourceProperty, value); }
        }
        #endregion

        /// <summary>
        /// 是否已报工
        /// </summary>
        [ObjectModel.Label("是否已报工")]
        public static readonly Property<bool> IsReportedProperty = P<BurnPendingRecord>.Register(e => e.IsReported);
        /// <summary>
        /// Plain bool, so a record is either reported or not, with no unknown state.
        /// </summary>
        public bool IsReported
        {
            get { return GetProperty(IsReportedProperty); }
            set { SetProperty(IsReportedProperty, value); }
        }
    }

    /// <summary>
    /// Maps every registered property onto MES_BURN_PENDING, so a property added to the entity is
    /// mapped by MapAllProperties without further changes here.
    /// </summary>
    class BurnPendingRecordConfig : EntityConfig<BurnPendingRecord>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("MES_BURN_PENDING").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Adds no members, so all loading and saving behaviour comes from EntityRepository.
    /// </summary>
    public class BurnPendingRecordRepository : EntityRepository
    {
    }
}
