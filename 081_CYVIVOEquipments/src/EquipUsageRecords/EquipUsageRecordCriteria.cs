/*
 * Holds the filter values for querying equipment usage records: an optional equipment reference,
 * the equipment name, the year, two category numbers, a status and creation and update date
 * ranges. Each value is stored through a property registered on the class, not in a plain field.
 * Fetch passes the whole criteria object to the usage record controller and returns its list
 * unchanged. This class does not decide how each filter narrows the result, or whether an unset
 * value is ignored; that is left to the controller.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;

namespace CYVIVO.Equipments.EquipUsageRecords {
    /// <summary>
    /// 设备使用记录查询实体
    /// </summary>
	[Serializable]
    [QueryEntity]
    [Label("设备使用记录查询实体")]
    public class EquipUsageRecordCriteria : CYVIVO.Domain.Criteria {

        /// <summary>
        /// 设备编码-ID
        /// </summary>
        [Label("设备编码")]
        public static readonly CYVIVO.Domain.IRefIdProperty EquipAccountIdProperty = P<EquipUsageRecordCriteria>.RegisterRefId<double>(e => e.EquipAccountId, CYVIVO.Domain.ReferenceType.Association);
        /// <summary>
        /// Nullable equipment id filter, registered as an association reference with a double key.
        /// The nullable accessors let null mean that no equipment has been chosen.
        /// </summary>
        public double? EquipAccountId
        {
            get { return GetRefNullableId(EquipAccountIdProperty); }
            set { SetRefNullableId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Equipments.EquipAccounts.EquipAccount> EquipAccountProperty = P<EquipUsageRecordCriteria>.RegisterRef<CYVIVO.Equipments.EquipAccounts.EquipAccount>(e => e.EquipAccount, EquipAccountIdProperty);
        /// <summary>
        /// Equipment entity for the same reference. It is registered over EquipAccountIdProperty,
        /// so the id above and this entity describe one reference, not two.
        /// </summary>
        public CYVIVO.Equipments.EquipAccounts.EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly CYVIVO.Domain.Property<string> EquipAccountNameProperty = P<EquipUsageRecordCriteria>.Register<string>(e => e.EquipAccountName);
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipAccountName
        {
            // Name filter kept apart from the equipment reference, so a query can carry a name
            // without choosing an equipment entity.
            get { return this.GetProperty(EquipAccountNameProperty); }
            set { this.SetProperty(EquipAccountNameProperty, value); }
        }

        /// <summary>
        /// 年份
        /// </summary>
        [Label("年份")]
        public static readonly CYVIVO.Domain.Property<string> YearProperty = P<EquipUsageRecordCriteria>.Register<string>(e => e.Year);
        /// <summary>
        /// 年份
        /// </summary>
        public string Year
        {
            // Year is held as text, not as a number, so it is passed on exactly as entered.
            get { return this.GetProperty(YearProperty); }
            set { this.SetProperty(YearProperty, value); }
        }

        /// <summary>
        /// 分类号
        /// </summary>
        [Label("分类号")]
        public static readonly CYVIVO.Domain.Property<string> CategoryNoProperty = P<EquipUsageRecordCriteria>.Register<string>(e => e.CategoryNo);
        /// <summary>
        /// 分类号
        /// </summary>
        public string CategoryNo
        {
            // Category number filter. It is distinct from RecordCategoryNo below.
            get { return this.GetProperty(CategoryNoProperty); }
            set { this.SetProperty(CategoryNoProperty, value); }
        }

        /// <summary>
        /// 记录分类号
        /// </summary>
        [Label("记录分类号")]
        public static readonly CYVIVO.Domain.Property<string> RecordCategoryNoProperty = P<EquipUsageRecordCriteria>.Register<string>(e => e.RecordCategoryNo);
        /// <summary>
        /// 记录分类号
        /// </summary>
        public string RecordCategoryNo
        {
            // Matches the field of the same name on EquipUsageRecordUse, where that field is
            // marked NotDuplicate.
            get { return this.GetProperty(RecordCategoryNoProperty); }
            set { this.SetProperty(RecordCategoryNoProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.Equipments.Enums.RecordStatus?> RecordStatusProperty = P<EquipUsageRecordCriteria>.Register<CYVIVO.Equipments.Enums.RecordStatus?>(e => e.RecordStatus);
        /// <summary>
        /// 状态
        /// </summary>
        public CYVIVO.Equipments.Enums.RecordStatus? RecordStatus
        {
            // Nullable enum, so a criteria object can leave the status unset.
            get { return this.GetProperty(RecordStatusProperty); }
            set { this.SetProperty(RecordStatusProperty, value); }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        [Label("创建时间")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.ObjectModel.DateRange> CreateDateProperty = P<EquipUsageRecordCriteria>.Register<CYVIVO.ObjectModel.DateRange>(e => e.CreateDate);
        /// <summary>
        /// 创建时间
        /// </summary>
        public CYVIVO.ObjectModel.DateRange CreateDate
        {
            // A date range rather than a single date, so one value carries both ends of the
            // creation-time filter.
            get { return this.GetProperty(CreateDateProperty); }
            set { this.SetProperty(CreateDateProperty, value); }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        [Label("更新时间")]
        public static readonly CYVIVO.Domain.Property<CYVIVO.ObjectModel.DateRange> UpdateDateProperty = P<EquipUsageRecordCriteria>.Register<CYVIVO.ObjectModel.DateRange>(e => e.UpdateDate);
        /// <summary>
        /// 更新时间
        /// </summary>
        public CYVIVO.ObjectModel.DateRange UpdateDate
        {
            // Same range form as CreateDate, applied to update time.
            get { return this.GetProperty(UpdateDateProperty); }
            set { this.SetProperty(UpdateDateProperty, value); }
        }


        #region Extended Properties

        /// <summary>
        /// 获取设备使用记录列表
        /// </summary>
        /// <returns>设备使用记录列表</returns>
        protected override CYVIVO.Domain.EntityList Fetch() {
            // Resolves the controller from the service container on each call and hands over this
            // object with all its filters. Whatever list the controller returns is returned as is.
            return AppRuntime.Service.Resolve<EquipUsageRecordController>().GetEquipUsageRecords(this);
        }

        #endregion

    }
}
