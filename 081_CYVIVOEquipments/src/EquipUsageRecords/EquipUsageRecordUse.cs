/*
 * A child entity holding one usage entry under an equipment usage record. The entry records the
 * day and the start and end times, the equipment condition, the purpose, the user, sample details,
 * a record category number with its prefix and suffix, an archive state and a void state with its
 * reason. The constructor gives the condition, the void state and the overnight flag starting
 * values; every other field starts unset. EquipUsageRecordUseConfig maps all registered properties
 * to the table EMS_EQUIP_RECORD_USE. Once an entry is submitted, EquipUsageRecordUseOnSubmitted
 * passes it to the controller's HandleArchive.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.Equipments.EquipUsageRecords {
    /// <summary>
    /// 设备使用记录-使用记录
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("设备使用记录-使用记录")]
    public class EquipUsageRecordUse : CYVIVO.Domain.DataEntity {
        #region 构造函数
        /// <summary>
        /// These three properties are nullable, but a new entry starts with concrete values for
        /// them: the condition is Normal, the void state is Effective and the entry is not
        /// overnight. Entries loaded from storage may hold other values.
        /// </summary>
        public EquipUsageRecordUse() {
            Status = Enums.Condition.Normal;
            InvalidState = Enums.InvalidState.Effective;
            IsOvernight = false;
        }
        #endregion 构造函数

        /// <summary>
        /// A class-level constant, separate from the per-entry RecordCategoryNoPrefix property.
        /// Because it is const, its text is compiled into any assembly that uses it, so changing it
        /// means rebuilding those callers.
        /// </summary>
        public const string CategoryNoPrefix = "CATEGORY_NO_PREFIX";



        #region 属性
        /// <summary>
        /// 设备使用记录-ID
        /// </summary>
        [Label("设备使用记录")]
        public static readonly CYVIVO.Domain.IRefIdProperty EquipUsageRecordIdProperty = P<EquipUsageRecordUse>.RegisterRefId<double>(e => e.EquipUsageRecordId, CYVIVO.Domain.ReferenceType.Parent);
        /// <summary>
        /// Parent reference. Its accessors are not nullable, so every entry carries the id of the
        /// usage record it belongs to.
        /// </summary>
        public double EquipUsageRecordId
        {
            get { return GetRefId(EquipUsageRecordIdProperty); }
            set { SetRefId(EquipUsageRecordIdProperty, value); }
        }

        /// <summary>
        /// 设备使用记录
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<EquipUsageRecord> EquipUsageRecordProperty = P<EquipUsageRecordUse>.RegisterRef<EquipUsageRecord>(e => e.EquipUsageRecord, EquipUsageRecordIdProperty);
        /// <summary>
        /// Parent entity, registered over EquipUsageRecordIdProperty so that it and the id describe
        /// one reference.
        /// </summary>
        public EquipUsageRecord EquipUsageRecord
        {
            get { return GetRefEntity(EquipUsageRecordProperty); }
            set { SetRefEntity(EquipUsageRecordProperty, value); }
        }

        /// <summary>
        /// 日期
        /// </summary>
        [Label("日期")]
        public static readonly CYVIVO.Domain.Property<DateTime?> UseDateProperty = P<EquipUsageRecordUse>.Register<DateTime?>(e => e.UseDate);
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime? UseDate
        {
            // The day of use, held apart from the StartDate and EndDate times further down.
            get { return this.GetProperty(UseDateProperty); }
            set { this.SetProperty(UseDateProperty, value); }
        }

        /// <summary>
        /// 设备状况
        /// </summary>
        [Label("设备状况")]
        public static readonly CYVIVO.Domain.Property<Enums.Condition?> StatusProperty = P<EquipUsageRecordUse>.Register<Enums.Condition?>(e => e.Status);
        /// <summary>
        /// 设备状况
        /// </summary>
        public Enums.Condition? Status
        {
            // Equipment condition. It defaults to Normal in the constructor.
            get { return this.GetProperty(StatusProperty); }
            set { this.SetProperty(StatusProperty, value); }
        }

        /// <summary>
        /// 归档状态
        /// </summary>
        [Label("归档状态")]
        public static readonly CYVIVO.Domain.Property<Enums.EquipUsageRecordStatus?> EquipUsageRecordStatusProperty = P<EquipUsageRecordUse>.Register<Enums.EquipUsageRecordStatus?>(e => e.EquipUsageRecordStatus);
        /// <summary>
        /// 归档状态
        /// </summary>
        public Enums.EquipUsageRecordStatus? EquipUsageRecordStatus
        {
            // Archive state. The constructor sets no default, so it is null on a new entry until
            // something assigns it.
            get { return this.GetProperty(EquipUsageRecordStatusProperty); }
            set { this.SetProperty(EquipUsageRecordStatusProperty, value); }
        }

        /// <summary>
        /// 样品信息
        /// </summary>
        [Label("样品信息")]
        public static readonly CYVIVO.Domain.Property<string> SampleInformationProperty = P<EquipUsageRecordUse>.Register<string>(e => e.SampleInformation);
        /// <summary>
        /// 样品信息
        /// </summary>
        public string SampleInformation
        {
            get { return this.GetProperty(SampleInformationProperty); }
            set { this.SetProperty(SampleInformationProperty, value); }
        }

        /// <summary>
        /// 记录分类号前缀
        /// </summary>
        [Label("记录分类号前缀")]
        public static readonly CYVIVO.Domain.Property<string> RecordCategoryNoPrefixProperty = P<EquipUsageRecordUse>.Register<string>(e => e.RecordCategoryNoPrefix);
        /// <summary>
        /// 记录分类号前缀
        /// </summary>
        public string RecordCategoryNoPrefix
        {
            // Prefix part of the record category number, stored in its own column.
            get { return this.GetProperty(RecordCategoryNoPrefixProperty); }
            set { this.SetProperty(RecordCategoryNoPrefixProperty, value); }
        }

        /// <summary>
        /// 记录分类号后缀
        /// </summary>
        [Label("记录分类号后缀")]
        public static readonly CYVIVO.Domain.Property<string> RecordCategoryNoSuffixProperty = P<EquipUsageRecordUse>.Register<string>(e => e.RecordCategoryNoSuffix);
        /// <summary>
        /// 记录分类号后缀
        /// </summary>
        public string RecordCategoryNoSuffix
        {
            // Suffix part, also stored on its own.
            get { return this.GetProperty(RecordCategoryNoSuffixProperty); }
            set { this.SetProperty(RecordCategoryNoSuffixProperty, value); }
        }

        /// <summary>
        /// 记录分类号
        /// </summary>
        [Label("记录分类号")]
        [NotDuplicate]
        public static readonly CYVIVO.Domain.Property<string> RecordCategoryNoProperty = P<EquipUsageRecordUse>.Register<string>(e => e.RecordCategoryNo);
        /// <summary>
        /// 记录分类号
        /// </summary>
        public string RecordCategoryNo
        {
            get { return this.GetProperty(RecordCategoryNoProperty); }
            set { this.SetProperty(RecordCategoryNoProperty, value); }
        }

        /// <summary>
        /// 使用目的
        /// </summary>
        [Label("使用目的")]
        public static readonly CYVIVO.Domain.Property<Enums.UsePurpose?> UsePurposeProperty = P<EquipUsageRecordUse>.Register<Enums.UsePurpose?>(e => e.UsePurpose);
        /// <summary>
        /// 使用目的
        /// </summary>
        public Enums.UsePurpose? UsePurpose
        {
            get { return this.GetProperty(UsePurposeProperty); }
            set { this.SetProperty(UsePurposeProperty, value); }
        }

        /// <summary>
        /// 使用人-ID
        /// </summary>
        [Label("使用人")]
        public static readonly CYVIVO.Domain.IRefIdProperty UserIdProperty = P<EquipUsageRecordUse>.RegisterRefId<double>(e => e.UserId, CYVIVO.Domain.ReferenceType.Association);
        public double? UserId
        {
            // Nullable association to the employee who used the equipment; null means that no user
            // is linked.
            get { return GetRefNullableId(UserIdProperty); }
            set { SetRefNullableId(UserIdProperty, value); }
        }

        /// <summary>
        /// 使用人
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<Employee> UserProperty = P<EquipUsageRecordUse>.RegisterRef<Employee>(e => e.User, UserIdProperty);
        /// <summary>
        /// Employee entity for the same reference as UserId.
        /// </summary>
        public CYVIVO.Resources.Employees.Employee User
        {
            get { return GetRefEntity(UserProperty); }
            set { SetRefEntity(UserProperty, value); }
        }

        /// <summary>
        /// 其他
        /// </summary>
        [Label("其他")]
        public static readonly CYVIVO.Domain.Property<string> OthersProperty = P<EquipUsageRecordUse>.Register<string>(e => e.Others);
        /// <summary>
        /// 其他
        /// </summary>
        public string Others
        {
            get { return this.GetProperty(OthersProperty); }
            set { this.SetProperty(OthersProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly CYVIVO.Domain.Property<string> RemerkProperty = P<EquipUsageRecordUse>.Register<string>(e => e.Remerk);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remerk
        {
            get { return this.GetProperty(RemerkProperty); }
            set { this.SetProperty(RemerkProperty, value); }
        }

        /// <summary>
        /// 作废原因
        /// </summary>
        [Label("作废原因")]
        [MaxLength(800)]
        public static readonly CYVIVO.Domain.Property<string> InvalidReasonProperty = P<EquipUsageRecordUse>.Register<string>(e => e.InvalidReason);
        /// <summary>
        /// 作废原因
        /// </summary>
        public string InvalidReason
        {
            get { return this.GetProperty(InvalidReasonProperty); }
            set { this.SetProperty(InvalidReasonProperty, value); }
        }

        /// <summary>
        /// 作废状态
        /// </summary>
        [Label("作废状态")]
        public static readonly CYVIVO.Domain.Property<Enums.InvalidState?> InvalidStateProperty = P<EquipUsageRecordUse>.Register<Enums.InvalidState?>(e => e.InvalidState);
        /// <summary>
        /// 作废状态
        /// </summary>
        public Enums.InvalidState? InvalidState
        {
            // Void state. It defaults to Effective in the constructor.
            get { return this.GetProperty(InvalidStateProperty); }
            set { this.SetProperty(InvalidStateProperty, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> StartDateProperty = P<EquipUsageRecordUse>.Register<DateTime?>(e => e.StartDate);
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime? StartDate
        {
            // Start of the usage period. Unlike UseDate, it carries a time.
            get { return this.GetProperty(StartDateProperty); }
            set { this.SetProperty(StartDateProperty, value); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly CYVIVO.Domain.Property<DateTime?> EndDateProperty = P<EquipUsageRecordUse>.Register<DateTime?>(e => e.EndDate);
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime? EndDate
        {
            // End of the usage period.
            get { return this.GetProperty(EndDateProperty); }
            set { this.SetProperty(EndDateProperty, value); }
        }

        /// <summary>
        /// 是否跨天
        /// </summary>
        [Label("是否跨天")]
        public static readonly CYVIVO.Domain.Property<bool?> IsOvernightProperty = P<EquipUsageRecordUse>.Register<bool?>(e => e.IsOvernight);
        /// <summary>
        /// 是否跨天
        /// </summary>
        public bool? IsOvernight
        {
            // Stored as its own flag and not computed from StartDate and EndDate. For example, a
            // start at 22:00 and an end at 02:00 the next day do not set it here; code that sets
            // the times must also set this flag.
            get { return this.GetProperty(IsOvernightProperty); }
            set { this.SetProperty(IsOvernightProperty, value); }
        }



        #endregion
    }

    /// <summary>
    /// Storage setup for EquipUsageRecordUse.
    /// </summary>
    internal class EquipUsageRecordUseConfig : CYVIVO.MetaModel.EntityConfig<EquipUsageRecordUse> {
        protected override void ConfigMeta() {
            // MapAllProperties maps every property registered on the entity, so a new registered
            // property is included without being listed here.
            Meta.MapTable("EMS_EQUIP_RECORD_USE").MapAllProperties();
            // Phantom support is enabled on the same Meta object, after the table mapping.
            Meta.EnablePhantoms();
        }
    }
}
