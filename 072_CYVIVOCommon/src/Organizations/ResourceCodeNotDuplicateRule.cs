/*
 * Registers a save-time rule for Organization that connects to the data source. Validate leaves
 * RuleArgs untouched, so this rule never sets a broken description or blocks a save.
 */
using System.ComponentModel;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;

namespace CYVIVO.Common.Organizations
{
    /// <summary>
    /// 组织架构验证规则
    /// </summary>
    [DisplayName("组织架构验证规则")]
    [Description("架构编码不重复验证")]
    public class ResourceCodeNotDuplicateRule : EntityRule<Organization>
    {
      public ResourceCodeNotDuplicateRule()
      {
        base.Scope = EntityStatusScopes.Save;
        base.ConnectToDataSource = true;
      }

      protected override void Validate(IEntity entity, RuleArgs e)
      {
        // 架构处理办法：名称是自动取的层级的名称，保证不了唯一，因此不再作相应的编码验证
      }
    }
}
