/*
 * Models a quality repair record for a piece of equipment: bill number, fault time and
 * description, degrade level, repair and audit notes, state, result, auditor and attachments.
 * Equipment code, name, model, responsible person, department and use level are read-only view
 * properties taken through the EquipAccount reference, so they follow whichever equipment is
 * linked. The config maps the entity to its table, widens three text columns and leaves the OA
 * switch unstored. The printable class turns a record into labelled print fields, and its
 * GetPropertys and ConverterData keep one shared order so headers line up with values.
 */
using CYVIVO.Common;
using CYVIVO.Common.Attachments;
using CYVIVO.Common.Configs;
using CYVIVO.Common.Configs.CommonConfigs;
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.EMS.Repairs.Configs;
using CYVIVO.MetaModel;
using CYVIVO.Resources.Employees;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.QualityRepairs
{
    /// <summary>
    /// 仪器维修单
    /// </summary>
    [RootEntity, Serializable]
    [CriteriaQuery(typeof(CriteriaRepairQualityProvider))]
    [Label("质量仪器维修")]
    [EntityWithConfig(typeof(NoConfig), "维修单号生成规则", "配置单号自动生成规则")]
    [EntityWithConfig(typeof(IsEnableOaInterfaceConfig))]//配置是否启用Oa接口 
    [BillPrintable(typeof(RepairQualityPrintable))]
    [DisplayMember(nameof(No))]
    public class RepairQuality : DataEntity
    {
        /// <summary>
        /// 维修单号
        /// </summary>
        [Label("维修单号")]
        public static readonly Property<string> NoProperty = P<RepairQuality>.Register(e => e.No);
        /// <summary>
        /// 维修单号
        /// </summary>
        public string No
        {
            // Bill number; NoConfig on the class exposes its generation rule as a setting, and the
            // printable shows it under 维修单号.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }

        /// <summary>
        /// 异常时间
        /// </summary>
        [Label("异常时间")]
        public static readonly Property<DateTime?> HappenTimeProperty = P<RepairQuality>.Register(e => e.HappenTime);
        /// <summary>
        /// 异常时间
        /// </summary>
        public DateTime? HappenTime
        {
            // Nullable: a record may have no fault time, which then prints as an empty field.
            get { return GetProperty(HappenTimeProperty); }
            set { SetProperty(HappenTimeProperty, value); }
        }

        /// <summary>
        /// 异常描述
        /// </summary>
        [Label("异常描述")]
        [Required]
        [MaxLength(1000)]
        public static readonly Property<string> DescriptionProperty = P<RepairQuality>.Register(e => e.Description);
        /// <summary>
        /// 异常描述
        /// </summary>
        public string Description
        {
            // Required and limited to 1000 characters by validation; the column itself is set to
            // 3000 in the config.
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        /// <summary>
        /// 降级级别
        /// </summary>
        [Label("降级级别")]
        public static readonly Property<string> DegradeProperty = P<RepairQuality>.Register(e => e.Degrade);
        /// <summary>
        /// 降级级别
        /// </summary>
        public string Degrade
        {
            get { return GetProperty(DegradeProperty); }
            set { SetProperty(DegradeProperty, value); }
        }

        /// <summary>
        /// 维修信息
        /// </summary>
        [Label("维修信息")]
        [MaxLength(1000)]
        public static readonly Property<string> RepairInfoProperty = P<RepairQuality>.Register(e => e.RepairInfo);
        /// <summary>
        /// 维修信息
        /// </summary>
        public string RepairInfo
        {
            get { return GetProperty(RepairInfoProperty); }
            set { SetProperty(RepairInfoProperty, value); }
        }

        /// <summary>
        /// 审核意见
        /// </summary>
        [Label("审核意见")]
        [MaxLength(1000)]
        public static readonly Property<string> AuditInfoProperty = P<RepairQuality>.Register(e => e.AuditInfo);
        /// <summary>
        /// 审核意见
        /// </summary>
        public string AuditInfo
        {
            get { return GetProperty(AuditInfoProperty); }
            set { SetProperty(AuditInfoProperty, value); }
        }

        /// <summary>
        /// 维修状态
        /// </summary>
        [Label("维修状态")]
        public static readonly Property<RepareQualityState> RepareQualityStateProperty = P<RepairQuality>.Register(e => e.RepareQualityState);
        /// <summary>
        /// 维修状态
        /// </summary>
        public RepareQualityState RepareQualityState
        {
            // RepairQualitySubmitRules checks the result and auditor only while this is ToAudit.
            get { return GetProperty(RepareQualityStateProperty); }
            set { SetProperty(RepareQualityStateProperty, value); }
        }
        /// <summary>
        /// 审计人
        /// </summary>
        public static readonly IRefIdProperty AuditorIdProperty = P<RepairQuality>.RegisterRefId(e => e.AuditorId, ReferenceType.Normal);
        /// <summary>
        /// 审计人
        /// </summary>
        public double? AuditorId
        {
            // Null means no auditor is chosen; the submit rule reports this for a ToAudit record
            // that already has a result.
            get { return (double?)GetRefNullableId(AuditorIdProperty); }
            set { SetRefNullableId(AuditorIdProperty, value); }
        }
        /// <summary>
        /// 审计人
        /// </summary>
        public static readonly RefEntityProperty<Employee> AuditorProperty = P<RepairQuality>.RegisterRef(e => e.Auditor, AuditorIdProperty);
        /// <summary>
        /// 审计人
        /// </summary>
        public Employee Auditor
        {
            get { return GetRefEntity(AuditorProperty); }
            set { SetRefEntity(AuditorProperty, value); }
        }

        /// <summary>
        /// 维修结果
        /// </summary>
        [Label("维修结果")]
        public static readonly Property<RepaireResult?> RepaireResultProperty = P<RepairQuality>.Register(e => e.RepaireResult);
        /// <summary>
        /// 维修结果
        /// </summary>
        public RepaireResult? RepaireResult
        {
            // Nullable; the submit rule checks this before the auditor, and printing maps only
            // Scrap, Degrade and Enable to text.
            get { return GetProperty(RepaireResultProperty); }
            set { SetProperty(RepaireResultProperty, value); }
        }

        /// <summary>
        /// 设备
        /// </summary>
        public static readonly IRefIdProperty EquipAccountIdProperty = P<RepairQuality>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        /// <summary>
        /// 设备
        /// </summary>
        public double EquipAccountId
        {
            // Non-nullable id of the linked equipment; every equipment view property below reads
            // through this reference.
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }
        /// <summary>
        /// 设备
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<RepairQuality>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        /// <summary>
        /// 设备
        /// </summary>
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// 附件集合
        /// </summary>
        [Label("附件")]
        public static readonly ListProperty<EntityList<RepaireQualityAttachment>> AttachmentListProperty = P<RepairQuality>.RegisterList(e => e.AttachmentList);
        /// <summary>
        /// 附件集合
        /// </summary>
        public EntityList<RepaireQualityAttachment> AttachmentList
        {
            // Loaded on first access through GetLazyList; there is no setter, so attachments are
            // added to or removed from this list in place.
            get { return GetLazyList(AttachmentListProperty); }
        }

        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> EquipAccountCodeProperty = P<RepairQuality>.RegisterView(e => e.EquipAccountCode, p => p.EquipAccount.Code);
        /// <summary>
        /// 设备编码
        /// </summary>
        public string EquipAccountCode
        {
            // View property filled from EquipAccount.Code through RegisterView; it has no setter
            // and changes only when the linked equipment changes.
            get { return GetProperty(EquipAccountCodeProperty); }
        }

        /// <summary>
        /// 设备名称
        /// </summary>
        [Label("设备名称")]
        public static readonly Property<string> EquipAccountNameProperty = P<RepairQuality>.RegisterView(e => e.EquipAccountName, p => p.EquipAccount.Name);
        /// <summary>
        /// 设备名称
        /// </summary>
        public string EquipAccountName
        {
            // View property filled from EquipAccount.Name.
            get { return GetProperty(EquipAccountNameProperty); }
        }

        /// <summary>
        /// 设备型号
        /// </summary>
        [Label("设备型号")]
        public static readonly Property<string> EquipModelNameProperty = P<RepairQuality>.RegisterView(e => e.EquipModelName, p => p.EquipAccount.EquipModel.Name);
        /// <summary>
        /// 设备型号
        /// </summary>
        public string EquipModelName
        {
            // Reads two levels down the reference chain, EquipAccount.EquipModel.Name.
            get { return GetProperty(EquipModelNameProperty); }
        }

        /// <summary>
        /// 责任人
        /// </summary>
        [Label("责任人")]
        public static readonly Property<string> EquipResPersonProperty = P<RepairQuality>.RegisterView(e => e.EquipResPerson, p => p.EquipAccount.ResPerson.Name);
        /// <summary>
        /// 责任人
        /// </summary>
        public string EquipResPerson
        {
            // Reads the responsible person's name from the linked equipment.
            get { return GetProperty(EquipResPersonProperty); }
        }

        /// <summary>
        /// 使用部门
        /// </summary>
        [Label("使用部门")]
        public static readonly Property<string> UseDepartmentNameProperty = P<RepairQuality>.RegisterView(e => e.UseDepartmentName, p => p.EquipAccount.UseDepartment.Name);
        /// <summary>
        /// 使用部门
        /// </summary>
        public string UseDepartmentName
        {
            // Reads the using department's name from the linked equipment.
            get { return GetProperty(UseDepartmentNameProperty); }
        }

        /// <summary>
        /// 使用级别
        /// </summary>
        [Label("使用级别")]
        public static readonly Property<string> UseLevelProperty = P<RepairQuality>.RegisterView(e => e.UseLevel, p => p.EquipAccount.UseLevel);
        /// <summary>
        /// 使用级别
        /// </summary>
        public string UseLevel
        {
            // Copied from EquipAccount.UseLevel; the printable shows it under 使用级别.
            get { return GetProperty(UseLevelProperty); }
        }

        /// <summary>
        /// 是否启用OA接口
        /// </summary>
        [Label("是否启用OA接口")]
        public static readonly Property<bool> IsEnableOaInterfaceProperty = P<RepairQuality>.Register(e => e.IsEnableOaInterface);
        /// <summary>
        /// 是否启用OA接口
        /// </summary>
        public bool IsEnableOaInterface
        {
            // Not stored: the config excludes it from the table, so its value exists only on the
            // loaded object.
            get { return GetProperty(IsEnableOaInterfaceProperty); }
            set { SetProperty(IsEnableOaInterfaceProperty, value); }
        }
    }

    /// <summary>
    /// Maps RepairQuality to its table, widens three text columns and excludes one property from
    /// storage.
    /// </summary>
    internal class RepairQualityConfig : EntityConfig<RepairQuality>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("EMS_REP_QLT").MapAllProperties();
            // At 3000 characters the column is wider than the MaxLength(1000) rule, so any
            // description that passes validation fits.
            Meta.Property(RepairQuality.DescriptionProperty).ColumnMeta.HasLength(3000);//异常描述
            Meta.Property(RepairQuality.RepairInfoProperty).ColumnMeta.HasLength(3000);//维修信息
            Meta.Property(RepairQuality.AuditInfoProperty).ColumnMeta.HasLength(3000);//审核意见
            // Keeps IsEnableOaInterface out of the table, so it is neither saved nor loaded with
            // the record.
            Meta.Property(RepairQuality.IsEnableOaInterfaceProperty).DontMapColumn();
            Meta.EnablePhantoms();
        }
    }
    /// <summary>
    /// Print adapter that swaps raw property names for Chinese labels and appends the matching
    /// values in the same order.
    /// </summary>
    [DisplayName("仪器维修单")]
    internal class RepairQualityPrintable : BillPrintable<RepairQuality>
    {
        /// <summary>
        /// For RepairQuality only, it removes eight raw property names and appends fifteen labels;
        /// any other type gets the base list unchanged. The labels are appended in the order
        /// ConverterData appends values, so any change to one sequence must be made to the other.
        /// </summary>
        public override IEnumerable<string> GetPropertys(Type type = null)
        {
            // ToList copies the base sequence into a list that Remove and Add can edit.
            var list = base.GetPropertys(type).ToList();
            if (type == typeof(RepairQuality))
            {
                // List.Remove returns false and changes nothing when the name is not present.
                list.Remove(RepairQuality.NoProperty.Name);
                list.Add("维修单号");
                list.Add("设备编码");
                list.Add("设备名称");
                list.Add("设备型号");
                list.Add("责任人");
                list.Add("使用部门");
                list.Remove(RepairQuality.HappenTimeProperty.Name);
                list.Add("异常时间");
                list.Add("使用级别");
                list.Remove(RepairQuality.DescriptionProperty.Name);
                list.Add("异常描述");
                list.Add("审核人");
                list.Remove(RepairQuality.RepaireResultProperty.Name);
                list.Add("维修结果");
                list.Remove(RepairQuality.RepareQualityStateProperty.Name);
                list.Add("维修状态");
                list.Remove(RepairQuality.DegradeProperty.Name);
                list.Add("降级级别");
                list.Remove(RepairQuality.RepairInfoProperty.Name);
                list.Add("维修信息");
                list.Remove(RepairQuality.AuditInfoProperty.Name);
                list.Add("审核意见");
            }
            return list;
        }
        /// <summary>
        /// Starts from the base text; for a RepairQuality it then appends fifteen fields, each
        /// followed by Separator, in the label order set by GetPropertys.
        /// </summary>
        public override string ConverterData(object data)
        {
            string cd = base.ConverterData(data);
            var sb = new StringBuilder(cd);
            // Any other data type returns the base text unchanged.
            if (data is RepairQuality)
            {
                var entity = data as RepairQuality;
                string state = "";
                // Maps each of the six states to a label passed through L10N; any other value
                // leaves state empty. Example: Repairing yields the localized 维修中.
                if (entity.RepareQualityState == RepareQualityState.Auditing)
                    state = "审核中".L10N();
                else if (entity.RepareQualityState == RepareQualityState.Reject)
                    state = "驳回".L10N();
                else if (entity.RepareQualityState == RepareQualityState.Repaired)
                    state = "已维修".L10N();
                else if (entity.RepareQualityState == RepareQualityState.Repairing)
                    state = "维修中".L10N();
                else if (entity.RepareQualityState == RepareQualityState.ToAudit)
                    state = "待审核".L10N();
                else if (entity.RepareQualityState == RepareQualityState.ToRepair)
                    state = "待维修".L10N();
                // RepaireResult is nullable and comparing null with an enum value gives false, so
                // a missing result leaves this empty.
                string repaireResult = "";
                if (entity.RepaireResult == RepaireResult.Scrap)
                    repaireResult = "报废".L10N();
                else if (entity.RepaireResult == RepaireResult.Degrade)
                    repaireResult = "降级使用".L10N();
                else if (entity.RepaireResult == RepaireResult.Enable)
                    repaireResult = "可用".L10N();
                sb.Append(entity.No + this.Separator);
                // Null-conditional access turns a missing equipment, model, person or department
                // into null, which string concatenation treats as empty, so the field is blank
                // instead of throwing.
                sb.Append(entity.EquipAccount?.Code + this.Separator);
                sb.Append(entity.EquipAccount?.Name + this.Separator);
                sb.Append(entity.EquipAccount?.EquipModel?.Name + this.Separator);
                sb.Append(entity.EquipAccount?.ResPerson?.Name + this.Separator);
                sb.Append(entity.EquipAccount?.UseDepartment?.Name + this.Separator);
                // Nullable<DateTime>.ToString() gives an empty string when no time is set;
                // otherwise it uses the current culture's default format.
                sb.Append(entity.HappenTime.ToString() + this.Separator);
                sb.Append(entity.UseLevel + this.Separator);
                sb.Append(entity.Description + this.Separator);
                // An unset auditor prints as an empty field.
                sb.Append(entity.Auditor?.Name + this.Separator);
                // A null result appends only the separator, the same output the empty
                // repaireResult would give.
                sb.Append((entity.RepaireResult == null ? null : repaireResult) + this.Separator);
                sb.Append(state + this.Separator);
                sb.Append(entity.Degrade + this.Separator);
                sb.Append(entity.RepairInfo + this.Separator);
                sb.Append(entity.AuditInfo + this.Separator);
            }
            return sb.ToString();
        }
    }
}
