/*
 * View model for one equipment usage entry, holding managed properties for date, equipment
 * condition, sample information, record category number parts, purpose, user, other notes, remark
 * and void state. Each value is read and written through GetProperty and SetProperty against its
 * static registration field, so each static field and its instance property must stay paired.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments.Enums;
using CYVIVO.Resources.Employees;

namespace CYVIVO.Equipments.EquipUsageRecords.ViewModels
{
	[Serializable]
	[RootEntity]
	public partial class EquipUsageRecordUseViewModel : ViewModel
	{
        #region Constatnt

        /// <summary>
        /// Constant key string; nothing in this class reads it.
        /// </summary>
        public const string CategoryNoPrefix = "CATEGORY_NO_PREFIX";

        #endregion

		#region Properties

		/// <summary>
		/// 日期
		/// </summary>
        [Label("日期")]
		public static readonly Property<DateTime> DateProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.Date);
		/// <summary>
		/// 日期
		/// </summary>
		public DateTime Date
		{
			get { return GetProperty(DateProperty); }
			// Non-nullable DateTime, so unlike UsePurpose and UserId this value can never be null.
			set { this.SetProperty(DateProperty, value); }
		}

		/// <summary>
		/// 状态
		/// </summary>
        [Label("设备状况")]
		public static readonly Property<Condition> StatusProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.Status);
		/// <summary>
		/// 状态
		/// </summary>
		public Condition Status
		{
			get { return GetProperty(StatusProperty); }
			// Typed as the Condition enum here, while EquipUsageRecordUseData carries Status as a
			// string, so moving between the two needs a conversion.
			set { this.SetProperty(StatusProperty, value); }
		}

		/// <summary>
		/// 样品信息
		/// </summary>
        [Label("样品信息")]
		public static readonly Property<string> SampleInformationProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.SampleInformation);
		/// <summary>
		/// 样品信息
		/// </summary>
		public string SampleInformation
		{
			get { return GetProperty(SampleInformationProperty); }
			set { this.SetProperty(SampleInformationProperty, value); }
		}

		/// <summary>
		/// 记录分类号前缀
		/// </summary>
        [Label("记录分类号前缀")]
		public static readonly Property<string> RecordCategoryNoPrefixProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.RecordCategoryNoPrefix);
		/// <summary>
		/// 记录分类号前缀
		/// </summary>
		public string RecordCategoryNoPrefix
		{
			get { return GetProperty(RecordCategoryNoPrefixProperty); }
			// Prefix, suffix and full category number are three independent properties; nothing
			// here derives RecordCategoryNo from the other two, so changing the prefix or suffix
			// leaves RecordCategoryNo as it was.
			set { this.SetProperty(RecordCategoryNoPrefixProperty, value); }
		}

		/// <summary>
		/// 记录后缀
		/// </summary>
        [Label("记录分类号后缀")]
		public static readonly Property<string> RecordCategoryNoSuffixProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.RecordCategoryNoSuffix);
		/// <summary>
		/// 记录后缀
		/// </summary>
		public string RecordCategoryNoSuffix
		{
			get { return GetProperty(RecordCategoryNoSuffixProperty); }
			set { this.SetProperty(RecordCategoryNoSuffixProperty, value); }
		}

		/// <summary>
		/// 记录分类号
		/// </summary>
        [Label("记录分类号")]
		public static readonly Property<string> RecordCategoryNoProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.RecordCategoryNo);
		/// <summary>
		/// 记录分类号
		/// </summary>
		public string RecordCategoryNo
		{
			get { return GetProperty(RecordCategoryNoProperty); }
			set { this.SetProperty(RecordCategoryNoProperty, value); }
		}

		/// <summary>
		/// 使用目的
		/// </summary>
        [Label("使用目的")]
		public static readonly Property<UsePurpose?> UsePurposeProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.UsePurpose);
		/// <summary>
		/// 使用目的
		/// </summary>
		public UsePurpose? UsePurpose
		{
			get { return GetProperty(UsePurposeProperty); }
			// Nullable, unlike Status and InvalidState, so a purpose that was never chosen can be
			// represented as null.
			set { this.SetProperty(UsePurposeProperty, value); }
		}

		/// <summary>
		/// 使用人
		/// </summary>
        [Label("使用人")]
		public static readonly IRefIdProperty UserIdProperty = P<EquipUsageRecordUseViewModel>.RegisterRefId<Double>(e => e.UserId);
		/// <summary>
		/// Nullable id where null means no user, whereas EquipUsageRecordUseData holds UserId as a
		/// plain double; the User property below is registered with this id property, so both
		/// describe the same employee reference.
		/// </summary>
		public double? UserId { get { return GetRefNullableId(UserIdProperty); } set { SetRefNullableId(UserIdProperty, value); } }
		public static readonly RefEntityProperty<Employee> UserProperty = P<EquipUsageRecordUseViewModel>.RegisterRef(e => e.User, UserIdProperty);
		public Employee User
		{
			get { return GetRefEntity(UserProperty); }
			set { SetRefEntity(UserProperty, value); }
		}

		/// <summary>
		/// 其他
		/// </summary>
        [Label("其他")]
		public static readonly Property<string> OthersProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.Others);
		/// <summary>
		/// 其他
		/// </summary>
		public string Others
		{
			get { return GetProperty(OthersProperty); }
			set { this.SetProperty(OthersProperty, value); }
		}

		/// <summary>
		/// 备注
		/// </summary>
        [Label("备注")]
		public static readonly Property<string> RemerkProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.Remerk);
		/// <summary>
		/// 备注
		/// </summary>
		public string Remerk
		{
			get { return GetProperty(RemerkProperty); }
			set { this.SetProperty(RemerkProperty, value); }
		}

		/// <summary>
		/// 作废原因
		/// </summary>
        [Label("作废原因")]
		[MaxLength(800)]
		public static readonly Property<string> InvalidReasonProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.InvalidReason);
		/// <summary>
		/// 作废原因
		/// </summary>
		public string InvalidReason
		{
			// The 800-character MaxLength is declared on the registration field, not on this
			// property.
			get { return GetProperty(InvalidReasonProperty); }
			set { this.SetProperty(InvalidReasonProperty, value); }
		}

		/// <summary>
		/// 作废状态
		/// </summary>
        [Label("作废状态")]
		public static readonly Property<InvalidState> InvalidStateProperty = P<EquipUsageRecordUseViewModel>.Register(e => e.InvalidState);
		/// <summary>
		/// 作废状态
		/// </summary>
		public InvalidState InvalidState
		{
			// Void state is kept separately from InvalidReason; nothing here requires a reason
			// when the state is set.
			get { return GetProperty(InvalidStateProperty); }
			set { this.SetProperty(InvalidStateProperty, value); }
		}

		#endregion
	}
}
