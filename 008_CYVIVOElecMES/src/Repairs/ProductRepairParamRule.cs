/*
 * Two validation rules keep ProductRepairParam records unique: one on the product and customer
 * pair, and one limiting records that lack a product or a customer.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.Services;
using System.ComponentModel;

namespace CYVIVO.Elec.MES.Repairs
{
    [DisplayName("产品维修参数非重验证")]
    [Description("产品维修参数:【产品】+【客户】不能重复")]
    public class ProductRepairParamNotDuplicateRule : NotDuplicateRule<ProductRepairParam>
    {
        public ProductRepairParamNotDuplicateRule()
        {
            // Both ids together form the key, so the same product may appear once per customer.
            Properties.Add(ProductRepairParam.ProductIdProperty);
            Properties.Add(ProductRepairParam.CustomerIdProperty);
            MessageBuilder = e => "产品维修参数:【产品】+【客户】不能重复".L10N();
        }
    }

    /// <summary>
    /// 产品维修参数通用规则验证，有且只能维护一条通用产品和通用客户数据
    /// </summary>
    [DisplayName("产品维修参数通用非重验证")]
    [Description("产品维修参数：【通用产品】和【通用客户】不能重复")]
    public class ProductRepairParamGeneralRules : EntityRule<ProductRepairParam>
    {
        public ProductRepairParamGeneralRules()
        {
            ConnectToDataSource = true;
            // Runs only for newly added records, with data source access because the check queries
            // stored rows.
            Scope = MetaModel.EntityStatusScopes.Added;
        }

        /// <summary>
        /// <see cref="EntityRule.Validate"/>
        /// </summary>
        protected override void Validate(Domain.IEntity entity, MetaModel.RuleArgs e)
        {
            ProductRepairParam productRepairParam = entity as ProductRepairParam;
            // Only records missing a product or a customer reach the check; ProductId 5 with
            // CustomerId null, for example, asks the controller whether such a general record
            // already exists.
            if (!productRepairParam.ProductId.HasValue || !productRepairParam.CustomerId.HasValue)
            {
                bool isExists = Service.Resolve<ProductRepairController>().ExistGeneralParam(productRepairParam.ProductId, productRepairParam.CustomerId);
                if (isExists)
                    e.BrokenDescription = "产品维修参数：【通用产品】和【通用客户】不能重复".L10N();
            }
        }
    }
}
