/*
 * Defines the equipment usage record, a root entity with a year, a classification number, a
 * status, an archive date and a description, plus three child lists: attachments, linked equipment
 * accounts and usage entries. Each scalar value sits behind a registered static property and goes
 * through GetProperty and SetProperty, while each list has a getter only, backed by GetLazyList.
 * The constructor seeds status and year for new objects. The config class maps the entity to table
 * EMS_EQUIP_RECORD, leaving out DisableDescription.
 */
#region
using System;
using System.ComponentModel.Design;
using CYVIVO.MetaModel;
using CYVIVO.Log;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Equipments;
using CYVIVO.Equipments.EquipUsageRecords.Configs;
using CYVIVO.Equipments.Enums;
using CYVIVO.Common.Configs;
using CYVIVO.Equipments.EquipAccounts;
using CYVIVO.Common;
using CYVIVO.Core.Enums;
#endregion
namespace CYVIVO.Equipments.EquipUsageRecords {
    [Serializable]
    [RootEntity]      
	[EntityWithConfig(typeof(EquipUsageRecordPrintConfig))]
    [EntityWithConfig(typeof(EquipUsageRecordQtyConfig))]
    [ConditionQueryType(typeof(EquipUsageRecordCriteria))]
    [Label("设备使用记录")]
    public class EquipUsageRecord : DataEntity {

        /// <summary>
        /// 年份
        /// </summary>
        [Label("年份")]
        public static readonly Property<string> YearProperty = P<EquipUsageRecord>.Register(e => e.Year);
        /// <summary>
        /// Year is kept as text, not as a number, so callers can assign any string after the
        /// constructor has filled it.
        /// </summary>
        public string Year
        {
            get{ return GetProperty(YearProperty); }
            set{ SetProperty(YearProperty, value);}
        }

        /// <summary>
        /// 分类号
        /// </summary> 
        [Required]
		[NotDuplicate]
        [Label("分类号")]
        public static readonly Property<string> CategoryNoProperty = P<EquipUsageRecord>.Register(e => e.CategoryNo);
        /// <summary>
        /// CategoryNo carries the Required and NotDuplicate attributes, and it is the only property
        /// in this class with either one.
        /// </summary>
        public string CategoryNo
        {
            get{ return GetProperty(CategoryNoProperty); }
            set{ SetProperty(CategoryNoProperty, value);}
        }

        /// <summary>
        /// 状态
        /// </summary> 
        [Label("状态")]
        public static readonly Property<RecordStatus> RecordStatusProperty = P<EquipUsageRecord>.Register(e => e.RecordStatus);
        public RecordStatus RecordStatus
        {
            get{ return GetProperty(RecordStatusProperty); }
            set{ SetProperty(RecordStatusProperty, value);}
        }

        /// <summary>
        /// 归档日期
        /// </summary> 
        [Label("归档日期")]
        public static readonly Property<DateTime?> ArchiveDateProperty = P<EquipUsageRecord>.Register(e => e.ArchiveDate);
        /// <summary>
        /// ArchiveDate is nullable and the constructor never sets it, so a new record starts with
        /// no archive date.
        /// </summary>
        public DateTime? ArchiveDate
        {
            get{ return GetProperty(ArchiveDateProperty); }
            set{ SetProperty(ArchiveDateProperty, value);}
        }

        /// <summary>
        /// 附件列表
        /// </summary> 
        [Label("附件列表")]
        public static readonly ListProperty<EntityList<EquipUsageRecordAttachment>> EquipUsageRecordAttachmentListProperty 
        = P<EquipUsageRecord>.RegisterList(e => e.EquipUsageRecordAttachmentList);
        public EntityList<EquipUsageRecordAttachment> EquipUsageRecordAttachmentList
        {
            get { return GetLazyList(EquipUsageRecordAttachmentListProperty); }
        }

        /// <summary>
        /// 设备列表
        /// </summary> 
        [Label("设备列表")]
        public static readonly ListProperty<EntityList<EquipUsageRecordAccount>> EquipUsageRecordAccountListProperty 
        = P<EquipUsageRecord>.RegisterList(e => e.EquipUsageRecordAccountList);
        /// <summary>
        /// Each EquipUsageRecordAccount in this list points back through its parent id,
        /// EquipUsageRecordId, and also refers to one EquipAccount.
        /// </summary>
        public EntityList<EquipUsageRecordAccount> EquipUsageRecordAccountList
        {
            get { return GetLazyList(EquipUsageRecordAccountListProperty); }
        }

        /// <summary>
        /// 使用记录
        /// </summary> 
        [Label("使用记录")]
        public static readonly ListProperty<EntityList<EquipUsageRecordUse>> EquipUsageRecordUseListProperty 
        = P<EquipUsageRecord>.RegisterList(e => e.EquipUsageRecordUseList);
        public EntityList<EquipUsageRecordUse> EquipUsageRecordUseList
        {
            get { return GetLazyList(EquipUsageRecordUseListProperty); }
        }

        [Label("属性名")] 
        public static readonly Property<string> DescriptionProperty = P<EquipUsageRecord>.Register(p => p.Description);
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        [Label("属性名")]
        public static readonly Property<bool> DisableDescriptionProperty =
            P<EquipUsageRecord>.Register(p => p.DisableDescription);
        /// <summary>
        /// DisableDescription is excluded from the table mapping in EquipUsageRecordConfig, so
        /// unlike Description it has no column in EMS_EQUIP_RECORD.
        /// </summary>
        public bool DisableDescription
        {
            get { return GetProperty(DisableDescriptionProperty); }
            set { SetProperty(DisableDescriptionProperty, value); }
        }

        #region 方法
        /// <summary>
        /// New objects start with status Normal and with Year set to the current local year as
        /// text, the digits of DateTime.Now.Year; both values can be overwritten afterwards.
        /// </summary>
        public EquipUsageRecord()
        {
            RecordStatus=RecordStatus.Normal;
            Year=DateTime.Now.Year.ToString();
        }


        #endregion
    }

    internal class EquipUsageRecordConfig : EntityConfig<EquipUsageRecord>
    {
        /// <summary>
        /// 映射Meta
        /// </summary>
        protected override void ConfigMeta()
        {
            // Every property except DisableDescription is mapped to EMS_EQUIP_RECORD, so any
            // property added later is mapped too unless it is added to this exception.
            Meta.MapTable("EMS_EQUIP_RECORD").MapAllPropertiesExcept(EquipUsageRecord.DisableDescriptionProperty);
            Meta.EnablePhantoms();
        }
    }
}
