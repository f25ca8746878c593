/*
 * Blocks saving an inspection standard item, new or changed, when the standards controller reports
 * that the same item is already kept. The broken description then names the item.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.QMS.Standards
{
    using System.ComponentModel;

    /// <summary>
    /// 型号检验标准项目明细重复规则验证
    /// </summary>
    [DisplayName("型号检验标准项目明细重复规则验证")]
    [Description("同一检验类别、工序、检验项目、检验方式、是否美加、是否澳的检验项目不能相同")]
    public class ModelInspStandardDetailSameRule : EntityRule<ModelInspectionStandardDetail>
    {
        public ModelInspStandardDetailSameRule()
        {
            Scope = EntityStatusScopes.New | EntityStatusScopes.Changed;
            ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var standard = entity as ModelInspectionStandardDetail;
            var controller = Service.Resolve<StandardsController>();
            // The duplicate check is a controller query, not a test on the entity alone, so the
            // rule sets ConnectToDataSource.
            var result = controller.HasSameItem(standard);
            if (result)
                e.BrokenDescription = "检验标准中已维护重复项目[{0}]".L10nFormat(standard.Name);
        }
    }
}
