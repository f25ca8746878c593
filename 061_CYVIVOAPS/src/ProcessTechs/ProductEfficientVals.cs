/*
 * Validation rules for efficiency rules. The base efficiency must be above zero, and no two rules
 * may share the same item, process tech and resource. Each detail needs an effective date that is
 * unique under its parent and an efficiency above zero. Every rule gets what it needs from
 * AppRuntime.Service and reports failure by setting BrokenDescription.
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
    /// 效率规则验证
    /// </summary>
    [DisplayName("效率取值必须大于0验证")]
    [Description("效率取值必须大于0")]
    public class ProductEfficientRule : EntityRule<ProductEfficient>
    {

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var pts = entity as ProductEfficient;
            if(pts.Efficient <= 0)
            {
                e.BrokenDescription = "效率取值必须大于0!".L10N();
            }
        }
    }

    /// <summary>
    /// 效率规则表唯一性
    /// </summary>
    [DisplayName("效率规则非重复验证规则")]
    [Description("制程、资源、物料不能重复")]
    public class ProductEfficientNotDuplicateRule : EntityRule<ProductEfficient>
    {

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var processTechSam = entity as ProductEfficient;
            var ctrl = AppRuntime.Service.Resolve<ProductEfficientController>();
            var dbBa = ctrl.GetProductEfficient(processTechSam.ItemId,
                processTechSam.ProcessTechId,
                processTechSam.WipResourceId);
            if(dbBa != null)
            {
                // As with the quota rule, finding itself by Id passes; another record with the
                // same three keys breaks the rule only while this entity has unsaved changes.
                if(processTechSam.Id == dbBa.Id)
                {
                    return;
                }

                if(processTechSam.IsDirty)
                {

                    e.BrokenDescription = "制程【" + processTechSam.ProcessTech.Name + "】已存在相同的效率规则".L10N();
                }
            }
        }
    }

    /// <summary>
    /// 效率规则明细-生效时间唯一性
    /// </summary>
    [DisplayName("生效时间不能重复")]
    [Description("生效时间不能重复")]
    public class ProductEfficientDetailRule : EntityRule<ProductEfficientDetail>
    {
        public ProductEfficientDetailRule() : base()
        {
            // Runs only for new and edited detail rows.
            this.Scope = EntityStatusScopes.New | EntityStatusScopes.Edited;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var processTechSamDetail = entity as ProductEfficientDetail;
            var ctrl = AppRuntime.Service.Resolve<ProcessTechController>();
            // The date lookup goes through ProcessTechController and receives the parent id, the
            // date and this row's own Id.
            bool isSameDate = ctrl.IsExistSameDatePEfficientDetail(processTechSamDetail.ProductEfficientId,
                processTechSamDetail.EffectiveDate, processTechSamDetail.Id);
            if(isSameDate)
            {
                e.BrokenDescription = "生效时间不能重复".L10N();
            }

            // Both checks write the same BrokenDescription, so when the date is duplicated and the
            // efficiency is 0 or less, only the efficiency message is kept.
            if(processTechSamDetail.Efficient <= 0)
            {
                e.BrokenDescription = "明细表的效率取值必须大于0!".L10N();
            }
        }
    }
}
