/*
 * Defines the persisted instruction record the WCS keeps for a pallet. It holds the barcode and a
 * set of addresses: start, current, next, planned destination and actual destination. It also
 * holds priority, a reference document code, completion time, an instruction type, the owning
 * warehouse, and two status fields, one for the WMS exchange and one for WCS feedback. Each field
 * is a static registered descriptor paired with an accessor that goes through the entity's
 * property store. The warehouse is held both as a raw id and as a reference entity bound to that
 * id. InstructOperateConfig maps everything to WCS_INSTRUCT_OPERATE and widens the address and
 * code columns.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS;
using System;

namespace CYVIVO.WCS.Instructs
{
    [RootEntity]
    [Label("指令操作信息")]
    [Serializable]
    public class InstructOperate : DataEntity
    {
        #region 属性

        /// <summary>
        /// 垛条码
        /// </summary>
        [Label("垛条码")]
        public static readonly Property<string> PalletBarcodeProperty = P<InstructOperate>.Register(e => e.PalletBarcode);
        public string PalletBarcode
        {
            get { return GetProperty(PalletBarcodeProperty); }
            set { SetProperty(PalletBarcodeProperty, value); }
        }

        /// <summary>
        /// 起始地址
        /// </summary>
        [MaxLength(64)]
        [Label("起始地址")]
        public static readonly Property<string> StartAddrProperty = P<InstructOperate>.Register(e => e.StartAddr);
        public string StartAddr
        {
            get { return GetProperty(StartAddrProperty); }
            set { SetProperty(StartAddrProperty, value); }
        }

        /// <summary>
        /// 当前位置
        /// </summary>
        [MaxLength(64)]
        [Label("当前地址")]
        public static readonly Property<string> CurrentAddrProperty = P<InstructOperate>.Register(e => e.CurrentAddr);
        public string CurrentAddr
        {
            get { return GetProperty(CurrentAddrProperty); }
            set { SetProperty(CurrentAddrProperty, value); }
        }

        /// <summary>
        /// 目标位置
        /// </summary>
        [MaxLength(64)]
        [Label("目的地址")]
        public static readonly Property<string> DestinationAddrProperty = P<InstructOperate>.Register(e => e.DestinationAddr);
        public string DestinationAddr
        {
            get { return GetProperty(DestinationAddrProperty); }
            set { SetProperty(DestinationAddrProperty, value); }
        }

        /// <summary>
        /// 下一步地址
        /// </summary>
        [MaxLength(64)]
        [Label("下一步地址")]
        public static readonly Property<string> NextAddrProperty = P<InstructOperate>.Register(e => e.NextAddr);
        public string NextAddr
        {
            get { return GetProperty(NextAddrProperty); }
            set { SetProperty(NextAddrProperty, value); }
        }

        /// <summary>
        /// 实际目的地址
        /// </summary>
        [MaxLength(64)]
        [Label("实际目的地址")]
        public static readonly Property<string> ActualDestAddrProperty = P<InstructOperate>.Register(e => e.ActualDestAddr);
        /// <summary>
        /// ActualDestAddr is stored next to DestinationAddr, so the planned and the reached
        /// destination are separate values on one record.
        /// </summary>
        public string ActualDestAddr
        {
            get { return GetProperty(ActualDestAddrProperty); }
            set { SetProperty(ActualDestAddrProperty, value); }
        }

        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<InstructOperate>.Register(e => e.Priority);
        /// <summary>
        /// Plain int with no range check in this class; any value, including zero or a negative
        /// number, is stored as given.
        /// </summary>
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        /// <summary>
        /// 单据编号
        /// </summary>
        [Label("参考编号")]
        [MaxLength(64)]
        public static readonly Property<string> DocumentCodeProperty = P<InstructOperate>.Register(e => e.DocumentCode);
        public string DocumentCode
        {
            get { return GetProperty(DocumentCodeProperty); }
            set { SetProperty(DocumentCodeProperty, value); }
        }
        /// <summary>
        /// 指令完成时间
        /// </summary>
        [Label("完成时间")]
        public static readonly Property<DateTime?> CompleteTimeProperty = P<InstructOperate>.Register(e=>e.CompleteTime);
        /// <summary>
        /// Nullable, so a record can carry no completion time at all rather than a default date.
        /// </summary>
        public DateTime? CompleteTime
        {
            get { return GetProperty(CompleteTimeProperty); }
            set { SetProperty(CompleteTimeProperty, value); }
        }
        /// <summary>
        /// 是否为wcs自己调试的指令（不进行人工干预）
        /// </summary>
        [Label("是否WCS调试指令")]
        public static readonly Property<bool> IsWcsSelfProperty = P<InstructOperate>.Register(e => e.IsWcsSelf);
        public bool IsWcsSelf { 
            get { return this.GetProperty(InstructOperate.IsWcsSelfProperty); }
             set { this.SetProperty(InstructOperate.IsWcsSelfProperty, value); } 
        }

        /// <summary>
        /// 指令类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<string> InstructTypeProperty = P<InstructOperate>.Register(e => e.InstructType);
        /// <summary>
        /// The type is free text rather than an enum, so values are not checked against a fixed set
        /// here.
        /// </summary>
        public string InstructType
        {
            get { return GetProperty(InstructTypeProperty); }
            set { SetProperty(InstructTypeProperty, value); }
        }

        /// <summary>
        /// 仓库id
        /// </summary>
        [Label("仓库")]
        public static readonly IRefIdProperty WarehouseIdProperty = P<InstructOperate>.RegisterRefId(e => e.WarehouseId, ReferenceType.Normal);
         /// <summary>
         /// Nullable double id, so an instruction may have no warehouse; the getter casts the
         /// stored reference id to double? and the setter accepts null.
         /// </summary>
         public double? WarehouseId { 
            get { return (double?)GetRefId(WarehouseIdProperty); } 
            set { SetRefId(WarehouseIdProperty, value); } 
        }
        /// <summary>
        /// Bound to WarehouseIdProperty, so this reference entity and the raw id describe the same
        /// link; TaskInstruct reads the warehouse Code through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Warehouse> WarehouseProperty = P<InstructOperate>.RegisterRef(e => e.Warehouse, WarehouseIdProperty);
        public Warehouse Warehouse
        {
            get { return GetRefEntity(WarehouseProperty); }
            set { SetRefEntity(WarehouseProperty, value); }
        }

        /// <summary>
        /// WMS与WCS交互的指令状态
        /// </summary>
        [Label("WMS指令状态")]
        public static readonly Property<WMSStatus> WmsStatusProperty = P<InstructOperate>.Register(e => e.WmsStatus);
        /// <summary>
        /// TaskInstruct exposes both this status and WcsStatus as read-only views through its
        /// InstructOperate reference.
        /// </summary>
        public WMSStatus WmsStatus
        {
            get { return GetProperty(WmsStatusProperty); }
            set { SetProperty(WmsStatusProperty, value); }
        }


        /// <summary>
        /// WCS需要反馈的状态
        /// </summary>
        [Label("WCS指令状态")]
        public static readonly Property<WCSStatus> WcsStatusProperty = P<InstructOperate>.Register(e => e.WcsStatus);
        public WCSStatus WcsStatus
        {
            get { return GetProperty(WcsStatusProperty); }
            set { SetProperty(WcsStatusProperty, value); }
        }
        #endregion


    }

    /// <summary>
    /// Configuration for InstructOperate, tied to it through the
    /// EntityConfig&lt;InstructOperate&gt; base; being internal, it is not visible outside this
    /// assembly.
    /// </summary>
    internal class InstructOperateConfig : EntityConfig<InstructOperate>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WCS_INSTRUCT_OPERATE").MapAllProperties();
            // These six lines give the five address columns and the DocumentCode column a width of
            // 128; fields not listed here keep the width the table mapping gives them.
            Meta.Property(InstructOperate.StartAddrProperty).ColumnMeta.HasLength(128);
            Meta.Property(InstructOperate.CurrentAddrProperty).ColumnMeta.HasLength(128);
            Meta.Property(InstructOperate.DestinationAddrProperty).ColumnMeta.HasLength(128);
            Meta.Property(InstructOperate.NextAddrProperty).ColumnMeta.HasLength(128);
            Meta.Property(InstructOperate.ActualDestAddrProperty).ColumnMeta.HasLength(128);
            Meta.Property(InstructOperate.DocumentCodeProperty).ColumnMeta.HasLength(128);
            //启用历史追溯
            Meta.EnablePhantoms();
            // Data sync is disabled here alongside phantoms, the same pair of settings used in
            // CellExceptionConfig and TaskInstructConfig.
            Meta.DisableDataSync();
        }
    }
}
