/*
 * Validation rule that rejects two details of one import solution bound to the same Excel column
 * letter.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Elec.Core.Solutions;
using System.ComponentModel;

namespace CYVIVO.Elec.Items.ProductBoms
{
    /// <summary>
    /// 属性重复检验
    /// </summary>
    [DisplayName("方案规则详情列验证规则")]
    [Description("方案规则详情列不能重复")]
    public class NotDuplicateProductBomSolutionDetailExcelColumn : NotDuplicateRule<ProductBomSolutionDetail>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NotDuplicateProductBomSolutionDetailExcelColumn()
        {
            //需要校验的属性字段
            Properties.Add(ProductBomSolutionDetail.SolutionIdProperty);
            // Uniqueness is checked over the pair, so the same column may appear in different
            // solutions. The message quotes the duplicated column as entered.
            Properties.Add(ProductBomSolutionDetail.ExcelColumnProperty);
            MessageBuilder = (e) =>
            {
                var detail = e as ProductBomSolutionDetail;
                //属性名称
                return "已存在列数[{0}]的方案明细".L10nFormat(detail.ExcelColumn);
            };
        }
    }
}
