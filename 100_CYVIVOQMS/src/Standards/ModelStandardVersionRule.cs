/*
 * Runs only when a model inspection standard is first added. It checks that the version string
 * parses and that it is higher than the latest stored standard for the same inspection type and
 * model.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.Standards
{
    using System.ComponentModel;
    using CYVIVO.QMS.Common;

    /// <summary>
    /// 添加型号检验标准时版本规则验证
    /// </summary>
    [DisplayName("添加型号检验标准时版本号规则验证")]
    [Description("新添加的检验标准版本必须大于当前最新版本号")]
    public class ModelStandardVersionRule : EntityRule<ModelInspectionStandard>
    {
        public ModelStandardVersionRule()
        {
            Scope = EntityStatusScopes.New;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var standard = entity as ModelInspectionStandard;
            System.Version version;
            // System.Version needs at least major and minor parts, so "1.0" parses and "1" does
            // not. The early return skips the database lookup.
            if(!System.Version.TryParse(standard.Version, out version))
            {
                e.BrokenDescription = "新增的检验标准版本[{0}]格式不正确。参考格式如1.0".L10nFormat(standard.Version);
                return;
            }

            var controller = Service.Resolve<StandardsController>();
            var lastStandards = controller.GetLastestModelInspStandard(standard.InspectionType.Value, standard.Model);

            // With no earlier standard for this type and model, any well-formed version passes.
            if (lastStandards != null )
            {
                if (version <= QmsCommonHelper.getVersion(lastStandards.Version) )
                {
                    e.BrokenDescription = "新添加的检验标准版本，必须大于当前最新版本号".L10N();
                }
            }
        }
               
    }
}
