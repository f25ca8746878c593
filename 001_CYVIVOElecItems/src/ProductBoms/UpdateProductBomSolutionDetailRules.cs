/*
 * Validates an import detail on add and update. The Excel column must consist of uppercase
 * letters, and an Excel row, when given, must be at least 1.
 */
using System.Text.RegularExpressions;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Items;

namespace CYVIVO.Elec.Items.ProductBoms
{
    /// <summary>
    /// 方案规则详情校验列是不是大写
    /// </summary>
    [DisplayName("方案规则详情校验列是不是大写")]
    [Description("方案规则详情校验列是不是大写")]
    public class UpdateProductBomSolutionDetailRules : EntityRule<ProductBomSolutionDetail>
    {
        /// <summary>
        /// 方案规则详情校验列是不是大写 Constructor.
        /// </summary>
        public UpdateProductBomSolutionDetailRules()
        {
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
            this.ConnectToDataSource = true;
        }

        /// <summary>
        /// Validates
        /// </summary>
        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var detail = entity as ProductBomSolutionDetail;

            //Excel列必须大写
            var boolCol = Regex.IsMatch(detail.ExcelColumn, "^[A-Z]+$");

            // The pattern accepts only A to Z with at least one letter, so "AB" passes while "ab"
            // or "A1" fail.
            if (!boolCol)
            {
                e.BrokenDescription = "Excel列必须是大写".L10N();
            }

            //Excel行不能小于1
            if (detail.ExcelRow.HasValue && detail.ExcelRow < 1)
            {
                // Appended rather than assigned, so a detail that fails both checks reports both
                // messages back to back.
                e.BrokenDescription += "Excel行不能小于1".L10N();
            }
        }
    }
}
