/*
 * Defines a persisted record that ties a station and a work order to optional links for a work
 * order item, a program file detail, a program item and a BOM item, along with an optional
 * operation type. It also has a read-only program file name taken from the linked detail. Each
 * link is a pair of registered properties: an id property that holds a double key, and an entity
 * property registered against that id. StationProgramRecordConfig maps the entity onto the
 * STA_PRO_FILE_RE table with all of its properties and turns on phantoms for it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Stations;
using CYVIVO.Items;

namespace CYVIVO.MES.Programfiles
{
    /// <summary>
    /// Entity StationProgramRecord
    ///
    /// 工位确认程序记录表
    /// StationProgramRecord(STA_PRO_FILE_RE)
    /// </summary>
    [Serializable]
    [RootEntity, CriteriaQuery]
    [Label("工位确认程序记录表")]
    public class StationProgramRecord : DataEntity
    {
        /// <summary>
        /// 工位
        /// </summary>
        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<StationProgramRecord>.RegisterRefId(e => e.StationId, ReferenceType.Default);
        /// <summary>
        /// 工位
        /// </summary>
        [Required]
        public double StationId
        {
            // StationId is a non-nullable double read through GetRefId, unlike the optional links
            // below that use GetRefNullableId, so the type has no null state, and [Required] is
            // declared on it as well.
            get { return GetRefId(StationIdProperty); }
            set { SetRefId(StationIdProperty, value); }
        }

        /// <summary>
        /// Registered against StationIdProperty, so this is the entity side of the StationId key
        /// rather than a second, independent link.
        /// </summary>
        public static readonly RefEntityProperty<Station> StationProperty = P<StationProgramRecord>.RegisterRef(e=>e.Station, StationIdProperty);
        /// <summary>
        /// 工位
        /// </summary>
        public Station Station
        {
            get { return GetRefEntity(StationProperty); }
            set { SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// 订单
        /// </summary>
        [Label("订单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<StationProgramRecord>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Default);
        /// <summary>
        /// 订单
        /// </summary>
        [Required]
        public double WorkOrderId
        {
            get { return GetRefId(WorkOrderIdProperty); }
            set { SetRefId(WorkOrderIdProperty, value); }
        }

        /// <summary>
        /// Entity side of WorkOrderId, built the same way as the Station pair above.
        /// </summary>
        public static readonly RefEntityProperty<WorkOrder> WorkOrderProperty = P<StationProgramRecord>.RegisterRef(e=>e.WorkOrder, WorkOrderIdProperty);
        /// <summary>
        /// 订单
        /// </summary>
        public WorkOrder WorkOrder
        {
            get { return GetRefEntity(WorkOrderProperty); }
            set { SetRefEntity(WorkOrderProperty, value); }
        }

        /// <summary>
        /// 订单物料
        /// </summary>
        [Label("订单物料")]
        public static readonly IRefIdProperty WorkOrderItemIdProperty = P<StationProgramRecord>.RegisterRefId(e => e.WorkOrderItemId, ReferenceType.Default);
        /// <summary>
        /// 订单物料
        /// </summary>
        [Required]
		[ClearOnCopy]
        public double? WorkOrderItemId
        {
            // WorkOrderItemId is typed double? and uses the nullable accessors like the optional
            // links, yet it carries [Required] as the non-nullable StationId and WorkOrderId do,
            // together with [ClearOnCopy].
            get { return GetRefNullableId(WorkOrderItemIdProperty); }
            set { SetRefNullableId(WorkOrderItemIdProperty, value); }
        }

        /// <summary>
        /// WorkOrderItem, ProgramfileDetailItem and BomItem all point at Item, each through its own
        /// id property, so one record can hold up to three different items.
        /// </summary>
        public static readonly RefEntityProperty<Item> WorkOrderItemProperty = P<StationProgramRecord>.RegisterRef(e=>e.WorkOrderItem, WorkOrderItemIdProperty);
        /// <summary>
        /// 订单物料
        /// </summary>
        public Item WorkOrderItem
        {
            get { return GetRefEntity(WorkOrderItemProperty); }
            set { SetRefEntity(WorkOrderItemProperty, value); }
        }

        /// <summary>
        /// 程序文件明细
        /// </summary>
        [Label("程序文件明细")]
        public static readonly IRefIdProperty ProgramfileDetailIdProperty = P<StationProgramRecord>.RegisterRefId(e => e.ProgramfileDetailId, ReferenceType.Default);
        /// <summary>
        /// 程序文件明细
        /// </summary>
		[ClearOnCopy]
        public double? ProgramfileDetailId
        {
            // Optional link to the program file detail; the ProgramfileName view further down
            // reads its Name through this reference.
            get { return GetRefNullableId(ProgramfileDetailIdProperty); }
            set { SetRefNullableId(ProgramfileDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<ProgramfileDetail> ProgramfileDetailProperty = P<StationProgramRecord>.RegisterRef(e=>e.ProgramfileDetail, ProgramfileDetailIdProperty);
        /// <summary>
        /// 程序文件明细
        /// </summary>
        public ProgramfileDetail ProgramfileDetail
        {
            get { return GetRefEntity(ProgramfileDetailProperty); }
            set { SetRefEntity(ProgramfileDetailProperty, value); }
        }

        /// <summary>
        /// 程序物料
        /// </summary>
        [Label("程序物料")]
        public static readonly IRefIdProperty ProgramfileDetailItemIdProperty = P<StationProgramRecord>.RegisterRefId(e => e.ProgramfileDetailItemId, ReferenceType.Default);
        /// <summary>
        /// 程序物料
        /// </summary>
		[ClearOnCopy]
        public double? ProgramfileDetailItemId
        {
            get { return GetRefNullableId(ProgramfileDetailItemIdProperty); }
            set { SetRefNullableId(ProgramfileDetailItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ProgramfileDetailItemProperty = P<StationProgramRecord>.RegisterRef(e=>e.ProgramfileDetailItem, ProgramfileDetailItemIdProperty);
        /// <summary>
        /// 程序物料
        /// </summary>
        public Item ProgramfileDetailItem
        {
            get { return GetRefEntity(ProgramfileDetailItemProperty); }
            set { SetRefEntity(ProgramfileDetailItemProperty, value); }
        }

		/// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<StationProgramOperationType?> OperationTypeProperty = P<StationProgramRecord>.Register(e => e.OperationType);
        /// <summary>
        /// 操作类型
        /// </summary>
        public StationProgramOperationType? OperationType
        {
            // OperationType is a nullable enum stored directly rather than as a reference, so a
            // record may carry no operation type at all.
            get { return GetProperty(OperationTypeProperty); }
            set { SetProperty(OperationTypeProperty, value); }
        }


        /// <summary>
        /// Bom物料
        /// </summary>
        [Label("Bom物料")]
        public static readonly IRefIdProperty BomItemIdProperty = P<StationProgramRecord>.RegisterRefId(e => e.BomItemId, ReferenceType.Default);
        /// <summary>
        /// Bom物料
        /// </summary>
		[ClearOnCopy]
        public double? BomItemId
        {
            get { return GetRefNullableId(BomItemIdProperty); }
            set { SetRefNullableId(BomItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> BomItemProperty = P<StationProgramRecord>.RegisterRef(e=>e.BomItem, BomItemIdProperty);
        /// <summary>
        /// Bom物料
        /// </summary>
        public Item BomItem
        {
            get { return GetRefEntity(BomItemProperty); }
            set { SetRefEntity(BomItemProperty, value); }
        }

		/// <summary>
        /// 程序文件名称
        /// </summary>
        [Label("程序文件名称")]
        public static readonly Property<string> ProgramfileNameProperty = P<StationProgramRecord>.RegisterView(e => e.ProgramfileName,
            e => e.ProgramfileDetail.Name);
        /// <summary>
        /// 程序文件名称
        /// </summary>
		public string ProgramfileName
        {
            // Getter only: ProgramfileNameProperty is registered as a view over
            // ProgramfileDetail.Name, so the value follows the linked detail and is never set on
            // this record itself.
            get { return GetProperty(ProgramfileNameProperty); }
        }


    }

    /// <summary>
    /// Metadata configuration for StationProgramRecord; it is declared without an access modifier,
    /// so it is internal to its assembly.
    /// </summary>
    class StationProgramRecordConfig : CYVIVO.MetaModel.EntityConfig<StationProgramRecord>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to table STA_PRO_FILE_RE and maps all of its registered properties
            // onto that table in one chained call.
            Meta.MapTable("STA_PRO_FILE_RE").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }

}
