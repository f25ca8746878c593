/*
 * Defines a persisted record that links one equipment account to one instruct operation and maps
 * it to the WCS_INSTRUCT_DEVICE table. The record carries the addresses, start and finish times,
 * status and note for that device's part in the instruct. Each reference is a pair: a registered
 * id property, and an entity property registered against that id. PileCode is a read-only view
 * value taken from the linked instruct's pallet barcode, so it is filled only when view properties
 * are loaded, as the report controller does. The report controller filters these records and
 * groups them by device to build its rows.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.WCS.Instructs;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WCS.Statistics
{
    /// <summary>
    /// 设备指令
    /// </summary>
    [Serializable, RootEntity]
    [Label("设备指令关系")]
    public partial class InstructDevice : DataEntity
    {
        #region 属性

        /// <summary>
        /// 设备台账
        /// </summary>
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<InstructDevice>.RegisterRefId(e => e.EquipAccountId);

        /// <summary>
        /// ID
        /// </summary>
        public double EquipAccountId
        {
            // The reference id is exposed as a double, and the report controller groups records by
            // comparing it with EquipAccount.Id.
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { this.SetRefId(EquipAccountIdProperty, value); }
        }


        /// <summary>
        /// 设备台账
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<InstructDevice>.RegisterRef(e => e.EquipAccount, InstructDevice.EquipAccountIdProperty);

        /// <summary>
        /// 设备台账
        /// </summary>
        public EquipAccount EquipAccount
        {
            // Resolves the account through EquipAccountProperty, which is registered against
            // EquipAccountIdProperty, so the entity and the id describe the same reference.
            get { return GetRefEntity<EquipAccount>(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// 指令
        /// </summary>
        [Label("指令")]
        public static readonly IRefIdProperty InstructOperateIdProperty = P<InstructDevice>.RegisterRefId(e => e.InstructOperateId);

        /// <summary>
        /// ID
        /// </summary>
        public double InstructOperateId
        {
            // Id of the linked instruct operation, also exposed as a double.
            get { return (double)GetRefId(InstructOperateIdProperty); }
            set { this.SetRefId(InstructOperateIdProperty, value); }
        }


        /// <summary>
        /// 指令
        /// </summary>
        public static readonly RefEntityProperty<InstructOperate> InstructOperateProperty = P<InstructDevice>.RegisterRef(e => e.InstructOperate, InstructDevice.InstructOperateIdProperty);

        /// <summary>
        /// 指令
        /// </summary>
        public InstructOperate InstructOperate
        {
            // The report filters through this reference on the instruct's document code, pallet
            // barcode and creation date.
            get { return GetRefEntity<InstructOperate>(InstructOperateProperty); }
            set { SetRefEntity(InstructOperateProperty, value); }
        }

        /// <summary>
        /// 起始地址
        /// </summary>
        [Label("起始地址")]
        public static readonly Property<string> StartAddrProperty = P<InstructDevice>.Register(e => e.StartAddr);
        /// <summary>
        /// 起始地址
        /// </summary>
        public string StartAddr
        {
            // Stored in a column that the config below limits to 64 characters.
            get { return this.GetProperty(StartAddrProperty); }
            set { this.SetProperty(StartAddrProperty, value); }
        }

        /// <summary>
        /// 目的地址
        /// </summary>
        [Label("目的地址")]
        public static readonly Property<string> DestinationAddrProperty = P<InstructDevice>.Register(e => e.DestinationAddr);
        /// <summary>
        /// 目的地址
        /// </summary>
        public string DestinationAddr
        {
            // Also limited to 64 characters in the table mapping below.
            get { return this.GetProperty(DestinationAddrProperty); }
            set { this.SetProperty(DestinationAddrProperty, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime?> StartTimeProperty = P<InstructDevice>.Register(e => e.StartTime);
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartTime
        {
            // Nullable, so a record with no recorded start holds null instead of a default date.
            get { return this.GetProperty(StartTimeProperty); }
            set { this.SetProperty(StartTimeProperty, value); }
        }

        /// <summary>
        /// 完成时间
        /// </summary>
        [Label("完成时间")]
        public static readonly Property<DateTime?> EndTimeProperty = P<InstructDevice>.Register(e => e.EndTime);
        /// <summary>
        /// 完成时间
        /// </summary>
        public DateTime? EndTime
        {
            get { return this.GetProperty(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<InstructDeviceStatus> InstructDeviceStatusProperty = P<InstructDevice>.Register(e => e.InstructDeviceStatus);
        /// <summary>
        /// 状态
        /// </summary>
        public InstructDeviceStatus InstructDeviceStatus
        {
            // The report maps these values to its status filter: Create or Working count as not
            // finished, Success as finished and Fail as failed. Create records also feed the
            // waiting pile count, and Working records feed the current pile.
            get { return this.GetProperty(InstructDeviceStatusProperty); }
            set { this.SetProperty(InstructDeviceStatusProperty, value); }
        }


        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> NoteProperty = P<InstructDevice>.Register(e => e.Note);
        /// <summary>
        /// 备注
        /// </summary>
        public string Note
        {
            // The config below sets this column's length to 256 characters.
            get { return this.GetProperty(NoteProperty); }
            set { this.SetProperty(NoteProperty, value); }
        }

        /// <summary>
        /// 指令垛号
        /// </summary>
        [Label("指令垛号")]
        public static readonly Property<string> PileCodeProperty = P<InstructDevice>.RegisterView(e => e.PileCode,p=>p.InstructOperate.PalletBarcode);
        /// <summary>
        /// 指令垛号
        /// </summary>
        public string PileCode
        {
            // Read-only: the value is the linked instruct's PalletBarcode, computed as a view
            // property, so queries that need it load view properties, as the report controller
            // does.
            get { return this.GetProperty(PileCodeProperty); }
        }
        #endregion

    }

    internal class InstructDeviceConfig : EntityConfig<InstructDevice>
    {
        protected override void ConfigMeta()
        {
            // Maps the registered properties to WCS_INSTRUCT_DEVICE; the next three lines then set
            // explicit lengths for the note and address columns.
            Meta.MapTable("WCS_INSTRUCT_DEVICE").MapAllProperties();
            Meta.Property(InstructDevice.NoteProperty).ColumnMeta.HasLength(256);
            Meta.Property(InstructDevice.StartAddrProperty).ColumnMeta.HasLength(64);
            Meta.Property(InstructDevice.DestinationAddrProperty).ColumnMeta.HasLength(64);
            this.Meta.DisablePhantoms();
            this.Meta.DisableInvOrg();
            this.Meta.DisableDataSync();
        }
    }
}
