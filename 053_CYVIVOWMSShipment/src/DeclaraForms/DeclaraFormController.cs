/*
 * Applies state changes to declaration drafts in batches by Id and persists them. Archive, audit
 * and cancel-audit each load the matching forms, set Status, and flip IsReadonly on every detail
 * and info row. Each then saves once after the loop, and only when at least one form matched.
 * Delete marks forms as deleted and resets the packing plans found by the forms' view property
 * InterPackingPlanNo. A separate method checks configuration rows, and another returns the header
 * info rows of one form.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.WMS.Shipment.InterPackingPlans;
using CYVIVO.WMS.Shipment.DeclaraForms.Enums;

namespace CYVIVO.WMS.Shipment.DeclaraForms
{
    /// <summary>
    /// 报关单控制器
    /// </summary>
    public class DeclaraFormController : DomainController
    {
        /// <summary>
        /// 归档报关单
        /// </summary>
        /// <param name="declareFormIds">报关单列表</param>
        public virtual void ArchiveDeclaraForms(List<double> declareFormIds)
        {
            // Ids with no matching form are skipped silently; an empty list loads nothing and
            // nothing is saved.
            var declareForms = Query<DeclaraForm>().Where(p => declareFormIds.Contains(p.Id)).ToList();
            foreach (var item in declareForms)
            {
                item.Status = Status.Archive;
                foreach(var detail in item.DeclaraFormDetailList)
                {
                    detail.IsReadonly = true;
                }
                foreach(var info in item.DeclaraFormInfoList)
                {
                    info.IsReadonly = true;
                }
            }
            if (declareForms.Any())
            {
                // The whole batch, children included, goes through one Save call after all forms
                // are changed.
                RepositoryFactory.Save(declareForms);
            }
        }
        /// <summary>
        /// 审核报关单
        /// </summary>
        /// <param name="declareFormIds">报关单列表</param>
        public virtual void AuditDeclaraForms(List<double> declareFormIds)
        {
            var declareForms = Query<DeclaraForm>().Where(p => declareFormIds.Contains(p.Id)).ToList();
            foreach (var item in declareForms)
            {
                var requireds = item.DeclaraFormInfoList.Where(p => p.IsRequired == YesNo.Yes);
                // Any form with a required info row whose Value is null or empty throws before
                // Save. Example: with three forms where the second fails, none of the three is
                // saved by this call.
                if (requireds.Any(p => p.Value.IsNullOrEmpty()))
                {
                    throw new ValidationException("所有必填项目全部填写完成后才允许审核".L10N());
                }
                item.Status = Status.Audit;
                foreach (var detail in item.DeclaraFormDetailList)
                {
                    detail.IsReadonly = true;
                }
                foreach (var info in item.DeclaraFormInfoList)
                {
                    info.IsReadonly = true;
                }
            }
            if (declareForms.Any())
            {
                RepositoryFactory.Save(declareForms);
            }
        }
        /// <summary>
        /// 取消审核报关单
        /// </summary>
        /// <param name="declareFormIds">报关单列表</param>
        public virtual void CancelAuditDeclaraForms(List<double> declareFormIds)
        {
            // Sets Create and clears IsReadonly whatever the form's current status is, including
            // archived forms.
            var declareForms = Query<DeclaraForm>().Where(p => declareFormIds.Contains(p.Id)).ToList();
            foreach (var item in declareForms)
            {
                item.Status = Status.Create;
                foreach (var detail in item.DeclaraFormDetailList)
                {
                    detail.IsReadonly = false;
                }
                foreach (var info in item.DeclaraFormInfoList)
                {
                    info.IsReadonly = false;
                }
            }
            if (declareForms.Any())
            {
                RepositoryFactory.Save(declareForms);
            }
        }
        /// <summary>
        /// 校验报关单表头配置信息
        /// </summary>
        /// <param name="list"></param>
        public virtual void VerifyDeclaraFormConfiguration(EntityList<DeclaraFormConfiguration> list)
        {
            if(list.Any())
            {
                foreach(var item in list)
                {
                    // Only rows restricted to Number are checked; the first failing row throws and
                    // stops the loop.
                    if (item.InputRestriction == InputRestriction.Number)
                    {
                        var defaultValue = item.DefaultValue;
                        if(defaultValue is null)
                        {
                            throw new ValidationException("录入限制为数字，默认值不能为空".L10N());
                        }
                        // Parsing uses decimal.TryParse with the current culture, so the accepted
                        // decimal separator follows that culture.
                        if(!decimal.TryParse(defaultValue,out decimal result))
                        {
                            throw new ValidationException("录入限制为数字，默认值必须为数字".L10N());
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 删除报关单
        /// </summary>
        /// <param name="ids"></param>
        public virtual void DeleteDeclaraForm(List<double> ids)
        {
            // Eager loading with view properties is needed so InterPackingPlanNo holds the plan
            // number before the plans are looked up.
            var declaraForms = Query<DeclaraForm>().Where(p=>ids.Contains(p.Id)).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var nos = declaraForms.Select(p=>p.InterPackingPlanNo);
            // Plans are matched by number, not by InterPackingPlanId; nos is evaluated inside this
            // query.
            var plans = Query<InterPackingPlan>().Where(p => nos.Contains(p.No)).ToList();
            foreach(var declara in declaraForms)
            {
                declara.PersistenceStatus = PersistenceStatus.Deleted;
            }
            foreach(var plan in plans)
            {
                // Each matched plan goes back to NotGenerated with an empty DeclaraFormNo.
                plan.IsGeneratedDeclara = IsGeneratedDeclara.NotGenerated;
                plan.DeclaraFormNo = "";
            }
            // Forms are saved first and plans second, in two separate Save calls; both run even
            // when no ids matched.
            RepositoryFactory.Save(declaraForms);
            RepositoryFactory.Save(plans);
        }
        /// <summary>
        /// 获取报关单信息资料
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual EntityList<DeclaraFormInfo> GetDeclaraFormInfos(double id)
        {
            // Returns only the info rows whose DeclaraFormId equals id, or an empty list when none
            // match.
            return Query<DeclaraFormInfo>().Where(p => p.DeclaraFormId == id).ToList();
        }
    }
}
