using System;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.EMS.Equipments.Models
{
    /// <summary>
    /// 设备型号维护-设备型号-校验项目非空验证规则
    /// </summary>
    [DisplayName("校验项目非空验证规则")]
    [Description("检验类别为内校时，校验项目页签内容必填")]
    public class EquipModelVerifyProjectRule : EntityRule<EquipModel>
    {
        /// <summary>
        /// Breaks only when the category is Self and no verify items remain.
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            EquipModel model = entity as EquipModel;
            EquipController equipAccountController = AppRuntime.Service.Resolve<EquipController>();
            // Saved items are counted first. The in-memory list is used when it holds more items
            // than remain saved. Example: 3 saved, 3 marked deleted and none added gives 0.
            int NoDelCount = equipAccountController.GetEquipModelVerifyProjects(model.Id).Count();
            int DelCount = model.VerifyProjectList.DeletedList.Count;
            if (model.VerifyProjectList.Count() > NoDelCount - DelCount)
                NoDelCount = model.VerifyProjectList.Count() + DelCount;
            //当检验类别为 内校 时，校验项目页签的数据不能为空
            if (model.EquipType.CheckCategory == CheckCategory.Self && (NoDelCount - DelCount) == 0)
                e.BrokenDescription = "检验类别为内校时，校验项目页签内容必填\n".L10nFormat(model.Name);
        }
    }
}
