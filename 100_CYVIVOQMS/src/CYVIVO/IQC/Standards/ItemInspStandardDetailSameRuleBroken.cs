/*
 * Validates and adjusts inspection standard detail rows before they are saved. A rule checks new
 * or modified item details against the database for duplicates. One submit hook clears comparison
 * symbols whose limit is empty. Two more hooks run on updates to recurring-inspection details:
 * when the period type or period has changed, they pass the new values to RecurInspController. The
 * item and category hooks take the same steps and differ only in entity type and in which parent
 * supplies the inspection type.
 */
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Rbac;
using CYVIVO.Services;
using CYVIVO.Senders;
using CYVIVO.QMS.Common;
using CYVIVO.QMS.RecurInsp;
using CYVIVO.QMS.Standards;
using System;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 同一检验类别、工序、检验项目、检验方式、是否美加、是否澳的检验项目不能相同
    /// </summary>
    [DisplayName("物料检验标准项目明细重复规则验证")]
    [Description("同一检验类别、工序、检验项目、检验方式、是否美加、是否澳的检验项目不能相同")]
    public class ItemInspStandardDetailSameRule : EntityRule<ItemInspectionStandardDetail>
    {
        public ItemInspStandardDetailSameRule()
        {
            // The rule runs only for new and modified entities, so deletes and unchanged rows are
            // not checked.
            Scope = EntityStatusScopes.New | EntityStatusScopes.Modified;
            // HasSameItem compares the entity with rows already stored, so the rule must be
            // allowed to reach the data source.
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var itemInspectionStandardDetail = entity as ItemInspectionStandardDetail;

            var hasSameItem = AppRuntime.Service.Resolve<StandardsController>()
                .HasSameItem(itemInspectionStandardDetail);

            // The description is set only when a duplicate is found, and leaving it unset lets the
            // rule pass. The detail's Name is inserted into the localized message.
            if (hasSameItem) e.BrokenDescription = "检验标准中已维护重复项目[{0}]".L10nFormat(itemInspectionStandardDetail.Name);
        }
    }
    
    /// <summary>
    /// 规格上、下限值为空时清空其前面的符号
    /// </summary>
    [DisplayName("规格上、下限值为空时清空其前面的符号")]
    [Description("规格上、下限值为空时清空其前面的符号")]
    public class IqcBilllMatchResult : OnSubmitting<ItemInspectionStandardDetail>
    {
        protected override void Invoke(ItemInspectionStandardDetail entity, EntitySubmittingEventArgs e)
        {
            // A comparison symbol is kept only while its limit has a value. For example, a null
            // LimitLow with a stored LimitLowCompare loses the symbol before saving, and LimitMax
            // is handled the same way.
            if (entity.LimitLow == null) entity.LimitLowCompare = null;
            if (entity.LimitMax == null) entity.LimitMaxCompare = null;
        }
    }
    
    /// <summary>
    /// 料号检验标准明细周期检信息同步至项目周期检
    /// </summary>
    [DisplayName("料号检验标准明细周期检信息同步至项目周期检")]
    [Description("料号检验标准明细周期检的周期类型和间隔周期信息同步至项目周期检")]
    public class ItemStandardRecurDetailOnSubmitting : OnSubmitting<ItemInspectionStandardDetail>
    {
        protected override void Invoke(ItemInspectionStandardDetail entity, EntitySubmittingEventArgs e)
        {
            // Inserts are skipped because they have no earlier period to compare against. Both
            // PeriodType and Period must be non-null, since their .Value is read when syncing.
            if (e.Action == SubmitAction.Update && entity.InspectionCategory == InspectionCategory.RecurInsp &&
                entity.PeriodType != null && entity.Period != null)
            {
                // The stored row is read by Id, so its period values can be compared with the
                // incoming ones.
                var oldEntity = RF.GetById<ItemInspectionStandardDetail>(entity.Id);
                // The sync runs only when the stored row was already a recurring inspection and a
                // period value differs. For example, a stored Period of 3 updated to 6 calls
                // UpdateRecurDetailPeriod with 6 and the item inspection's type. A detail that
                // becomes RecurInsp in this update is not synced here.
                if (oldEntity != null && oldEntity.InspectionCategory == InspectionCategory.RecurInsp)
                    if (oldEntity.PeriodType != entity.PeriodType || oldEntity.Period != entity.Period)
                        AppRuntime.Service.Resolve<RecurInspController>().UpdateRecurDetailPeriod(entity.Id,
                            entity.PeriodType.Value, entity.Period.Value, entity.ItemInspection.InspectionType.Value);
            }
        }
    }

    /// <summary>
    /// 分类检验标准明细周期检信息同步至项目周期检
    /// </summary>
    [DisplayName("分类检验标准明细周期检信息同步至项目周期检")]
    [Description("分类检验标准明细周期检的周期类型和间隔周期信息同步至项目周期检")]
    public class CategoryStandardRecurDetailOnSubmitting : OnSubmitting<CategoryInspectionDetail>
    {
        protected override void Invoke(CategoryInspectionDetail entity, EntitySubmittingEventArgs e)
        {
            // The same gate as the item hook applies: updates only, with both period values
            // present.
            if (e.Action == SubmitAction.Update && entity.InspectionCategory == InspectionCategory.RecurInsp &&
                entity.PeriodType != null && entity.Period != null)
            {
                var oldEntity = RF.GetById<CategoryInspectionDetail>(entity.Id);
                // The inspection type comes from the parent CategoryInspection rather than from an
                // item inspection.
                if (oldEntity != null && oldEntity.InspectionCategory == InspectionCategory.RecurInsp)
                    if (oldEntity.PeriodType != entity.PeriodType || oldEntity.Period != entity.Period)
                        AppRuntime.Service.Resolve<RecurInspController>().UpdateRecurDetailPeriod(entity.Id,
                            entity.PeriodType.Value, entity.Period.Value, entity.CategoryInspection.InspectionType.Value);
            }
        }
    }
}
