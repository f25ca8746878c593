/*
 * Holds one row of the device instruct report. Device identity, model, type, states and audit
 * fields are copied from an equipment account. The device's current pile and waiting pile count
 * are derived from its instruct-device records. The report controller builds each row in memory
 * and sets every property listed here, and InstructDeviceReportCriteria is attached as the query
 * type for this view. A row stands for one device, not for one instruct.
 */
using System;
using System.Reflection;
using CYVIVO.WCS.Instructs;
using CYVIVO.Domain;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System.Linq.Expressions;
using CYVIVO.Core.Enums;
using CYVIVO.ObjectModel;

namespace CYVIVO.WCS.Statistics
{
    /// <summary>
    /// 设备指令视图
    /// </summary>
    [Serializable, RootEntity]
    [ConditionQueryType(typeof(InstructDeviceReportCriteria))]
    [Label("设备指令查询")]
    public partial class InstructDeviceReport : ViewModel
    {
        #region Properyt

        /// <summary>
        /// 设备编码
        /// </summary>
        [Required, NotDuplicate]
        [Label("设备编码")]
        public static readonly Property<string> CodeProperty = P<InstructDeviceReport>.Register(e => e.Code);
        /// <summary>
        /// 设备编码
        /// </summary>
        public string Code
        {
            // Filled from the equipment account's Code; the Required and NotDuplicate rules on the
            // property mark it as a mandatory, non-repeating value.
            get { return this.GetProperty(CodeProperty); }
            set { this.SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> NameProperty = P<InstructDeviceReport>.Register(e => e.Name);
        /// <summary>
        /// 设备名称
        /// </summary>
        public string Name
        {
            // Copied from the account's Name, the same field that the criteria's Name filter
            // matches by substring.
            get { return this.GetProperty(NameProperty); }
            set { this.SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 设备别名
        /// </summary>
        [Label("设备别名")]
        public static readonly Property<string> AliasProperty = P<InstructDeviceReport>.Register(e => e.Alias);
        /// <summary>
        /// 设备别名
        /// </summary>
        public string Alias
        {
            // Copied from the account's Alias; no criterion filters on it.
            get { return this.GetProperty(AliasProperty); }
            set { this.SetProperty(AliasProperty, value); }
        }

        /// <summary>
        /// 设备型号编码
        /// </summary>
        [Label("设备型号编码")]
        public static readonly Property<string> EquipModelCodeProperty = P<InstructDeviceReport>.Register(e => e.EquipModelCode);
        /// <summary>
        /// 设备型号编码
        /// </summary>
        public string EquipModelCode
        {
            // Taken from the account's ModelCode, one of the two model fields that the EquipModel
            // criterion searches.
            get { return this.GetProperty(EquipModelCodeProperty); }
            set { this.SetProperty(EquipModelCodeProperty, value); }
        }

        /// <summary>
        /// 设备型号
        /// </summary>
        [Label("设备型号")]
        public static readonly Property<string> EquipModelNameProperty = P<InstructDeviceReport>.Register(e => e.EquipModelName);
        /// <summary>
        /// 设备型号
        /// </summary>
        public string EquipModelName
        {
            // Taken from the account's ModelName; a criterion text found in either this name or
            // the model code keeps the device.
            get { return this.GetProperty(EquipModelNameProperty); }
            set { this.SetProperty(EquipModelNameProperty, value); }
        }

        /// <summary>
        /// 当前垛
        /// </summary>
        [Label("当前垛")]
        public static readonly Property<string> PileCodeProperty = P<InstructDeviceReport>.Register(e => e.PileCode);
        /// <summary>
        /// 当前垛
        /// </summary>
        public string PileCode
        {
            // Holds the pile code of the first Working instruct-device record found for the
            // device, or null when it has none, so at most one current pile is shown even if
            // several are working.
            get { return this.GetProperty(PileCodeProperty); }
            set { this.SetProperty(PileCodeProperty, value); }
        }

        /// <summary>
        /// 待领取垛数
        /// </summary>
        [Label("待领取垛数")]
        public static readonly Property<int> WaitPileCountProperty = P<InstructDeviceReport>.Register(e => e.WaitPileCount);
        /// <summary>
        /// 待领取垛数
        /// </summary>
        public int WaitPileCount
        {
            // Counts the distinct pile codes among the device's Create records: for waiting piles
            // A, A and B it is 2, and it is 0 when nothing waits.
            get { return this.GetProperty(WaitPileCountProperty); }
            set { this.SetProperty(WaitPileCountProperty, value); }
        }


        /// <summary>
        /// 设备状态
        /// </summary>
        [Label("设备状态")]
        public static readonly Property<AccountState> StateProperty = P<InstructDeviceReport>.Register(e => e.State);
        /// <summary>
        /// 设备状态
        /// </summary>
        public AccountState State
        {
            // Copied unchanged from the account's State.
            get { return this.GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 管理状态
        /// </summary>
        [Label("管理状态")]
        public static readonly Property<AccountUseState> UseStateProperty = P<InstructDeviceReport>.Register(e => e.UseState);
        /// <summary>
        /// 管理状态
        /// </summary>
        public AccountUseState UseState
        {
            // Copied unchanged from the account's UseState.
            get { return this.GetProperty(UseStateProperty); }
            set { this.SetProperty(UseStateProperty, value); }
        }

        /// <summary>
        /// 设备类型编码
        /// </summary>
        [Label("设备类型编码")]
        public static readonly Property<string> EquipTypeCodeProperty = P<InstructDeviceReport>.Register(e => e.EquipTypeCode);
        /// <summary>
        /// 设备类型编码
        /// </summary>
        public string EquipTypeCode
        {
            // Copied from the account's EquipTypeCode, while the type filter itself matches on the
            // model's EquipTypeId.
            get { return this.GetProperty(EquipTypeCodeProperty); }
            set { this.SetProperty(EquipTypeCodeProperty, value); }
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        [Label("设备类型")]
        public static readonly Property<string> EquipTypeNameProperty = P<InstructDeviceReport>.Register(e => e.EquipTypeName);
        /// <summary>
        /// 设备类型
        /// </summary>
        public string EquipTypeName
        {
            // Copied from the account's EquipTypeName.
            get { return this.GetProperty(EquipTypeNameProperty); }
            set { this.SetProperty(EquipTypeNameProperty, value); }
        }

        /// <summary>
        /// 指令状态
        /// </summary>
        [Label("指令状态")]
        public static readonly Property<InstructStatus> InstructStatusProperty = P<InstructDeviceReport>.Register(e => e.InstructStatus);
        /// <summary>
        /// 指令状态
        /// </summary>
        public InstructStatus InstructStatus
        {
            // Echoes the status chosen in the criteria, so every row of one result carries the
            // same value rather than a state computed per device.
            get { return this.GetProperty(InstructStatusProperty); }
            set { this.SetProperty(InstructStatusProperty, value); }
        }

        /// <summary>
        /// 创建人
        /// </summary>
        [Label("创建人")]
        public static readonly Property<string> CreateByNameProperty = P<InstructDeviceReport>.Register(e => e.CreateByName);
        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateByName
        {
            // Comes from the equipment account, not from any instruct, so it names who created the
            // device record.
            get { return this.GetProperty(CreateByNameProperty); }
            set { this.SetProperty(CreateByNameProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly Property<DateTime> CreateDateProperty = P<InstructDeviceReport>.Register(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate
        {
            // Device creation time; the report's date range filters on the instruct's creation
            // date instead, so this value may fall outside that range.
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 修改人
        /// </summary>
        [Label("修改人")]
        public static readonly Property<string> UpdateByNameProperty = P<InstructDeviceReport>.Register(e => e.UpdateByName);
        /// <summary>
        /// 修改人
        /// </summary>
        public string UpdateByName
        {
            // Taken from the equipment account's audit fields, like the creator.
            get { return this.GetProperty(UpdateByNameProperty); }
            set { this.SetProperty(UpdateByNameProperty, value); }
        }

        /// <summary>
        /// 修改时间
        /// </summary>
        [Label("修改时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<InstructDeviceReport>.Register(e => e.UpdateDate);
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate
        {
            // The account's last update time, copied as is.
            get { return this.GetProperty(UpdateDateProperty); }
            set { this.SetProperty(UpdateDateProperty, value); }
        }
        #endregion
    }
}
