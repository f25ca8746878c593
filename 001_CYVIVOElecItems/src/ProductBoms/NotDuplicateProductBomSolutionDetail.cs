/*
 * Validation rule that rejects two details of the same import solution that map the same property
 * name. Its message names the property by its display label.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.Elec.Core.ProductBoms;
using CYVIVO.Elec.Core.Solutions;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using System.ComponentModel;

namespace CYVIVO.Elec.Items.ProductBoms
{
    /// <summary>
    /// 属性重复检验
    /// </summary>
    [DisplayName("方案规则详情属性验证规则")]
    [Description("方案规则详情属性不能重复")]
    public class NotDuplicateProductBomSolutionDetail : NotDuplicateRule<ProductBomSolutionDetail>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NotDuplicateProductBomSolutionDetail()
        {
            //需要校验的属性字段
            Properties.Add(ProductBomSolutionDetail.SolutionIdProperty);
            Properties.Add(ProductBomSolutionDetail.PropertyNameProperty);
            // The message looks up the ProductBomDetail metadata and replaces the stored property
            // name with that property's label. If no managed property matches, or its label is
            // null, the raw name is shown.
            MessageBuilder = (e) =>
            {
                var detail = e as ProductBomSolutionDetail;
                var meta = CommonModel.Entities.Find(typeof(ProductBomDetail));

                //属性名称
                string strName = detail.PropertyName;
                foreach (var item in meta.ManagedProperties.GetProperties())
                {
                    var pName = meta.Property(item);

                    if (item.Name == detail.PropertyName) strName = pName.Label ?? item.Name;
                }

                return "已存在属性名称[{0}]的方案明细".L10nFormat(strName);
            };
        }
    }
}
