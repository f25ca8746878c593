/*
 * When an item inspection standard is added, requires its Version to parse as a System.Version. It
 * must also exceed the version of the latest standard the controller returns for the same
 * inspection type, item, customer and model.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.QMS.Standards;
using CYVIVO.Domain;
using System.ComponentModel;
using CYVIVO.QMS.Common;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Core.Common;

namespace CYVIVO.IQC.Standards
{
    /// <summary>
    /// 添加物料时的版本规则验证
    /// </summary>
    [DisplayName("添加物料检验标准时版本号规则验证")]
    [Description("新添加的检验标准版本必须大于当前最新版本号")]
    public class ItemStandardVersionRule : EntityRule<ItemInspectionStandard>
    {
        public ItemStandardVersionRule()
        {
            Scope = EntityStatusScopes.Adding;
            ConnectToDataSource = true;
        }
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ItemInspectionStandard itemInspection = entity as ItemInspectionStandard;
            // TryParse needs two to four numeric parts: "1.0" parses, while "1" fails and ends the
            // rule with the format message.
            if (!System.Version.TryParse(itemInspection.Version, out System.Version currentVersion))
            {
                e.BrokenDescription = "新增的检验标准版本[{0}]格式不正确。参考格式如1.0".L10nFormat(itemInspection.Version);
                return;
            }
            ItemInspectionStandard highestVersionCategory = AppRuntime.Service.Resolve<StandardsController>().GetLastestItemInspStandard(itemInspection.InspectionType.Value, itemInspection.ItemId, itemInspection.CustomerId, itemInspection.Model);
            // Parts compare as numbers, so 2.10 beats a stored 2.9, while an equal version is
            // rejected. Without a stored standard, any parseable version passes.
            if (highestVersionCategory != null && currentVersion <= QmsCommonHelper.getVersion(highestVersionCategory.Version))
            {
                //不允许新加的版本低于现有最大版本
                e.BrokenDescription = "新添加的检验标准版本，必须大于当前最新版本号".L10N();
            }
        }
    }
}
