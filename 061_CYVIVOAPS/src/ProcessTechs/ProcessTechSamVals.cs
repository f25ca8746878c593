/*
 * Two validation rules for process-tech quota records. The first rejects a quota whose item,
 * process tech, resource, resource type and tech-parameter category match a different stored
 * quota. The second rejects a quota detail whose effective date is already used under the same
 * parent. Both get a controller from AppRuntime.Service and report failure only by setting
 * BrokenDescription.
 */
using System.ComponentModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.APS.ProcessTechs
{
    /// <summary>
    /// 制程工艺定额唯一性
    /// </summary>
    [DisplayName("制程工艺定额非重复验证规则")]
    [Description("制程、资源、物料、资源类型、工艺参数分类不能重复")]
    public class ProcessTechSamNotDuplicateRule : EntityRule<ProcessTechSam>
    {

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var processTechSam = entity as ProcessTechSam;
            var ctrl = AppRuntime.Service.Resolve<ProcessTechSamController>();
            var dbBa = ctrl.GetUniqueProcessTechSam(processTechSam.ItemId,
                processTechSam.ProcessTechId,
                processTechSam.WipResourceId,
                processTechSam.ResourceType,
                processTechSam.TechParamCategory);
            // A match with the same Id is this entity being validated again, so it passes. A match
            // with a different Id counts as a conflict only when this entity has unsaved changes.
            if(dbBa != null)
            {
                if(processTechSam.Id == dbBa.Id)
                {
                    return;
                }

                if(processTechSam.IsDirty)
                {

                    e.BrokenDescription = "制程【" + processTechSam.ProcessTech.Name + "】已存在相同的制程工艺定额".L10N();
                }
            }
        }
    }

    /// <summary>
    /// 制程工艺定额明细-生效时间唯一性
    /// </summary>
    [DisplayName("生效时间不能重复")]
    [Description("生效时间不能重复")]
    public class ProcessTechSamDetailRule : EntityRule<ProcessTechSamDetail>
    {
        public ProcessTechSamDetailRule() : base()
        {
            // Limits the check to new and edited details.
            this.Scope = EntityStatusScopes.New | EntityStatusScopes.Edited;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var processTechSamDetail = entity as ProcessTechSamDetail;
            var ctrl = AppRuntime.Service.Resolve<ProcessTechController>();
            bool isSameDate = ctrl.IsExistSameDatePTSamDetail(processTechSamDetail.ProcessTechSamId,
                processTechSamDetail.EffectiveDate, processTechSamDetail.Id);
            if(isSameDate)
            {
                e.BrokenDescription = "生效时间不能重复".L10N();
            }
        }
    }
}
