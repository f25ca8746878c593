/*
 * Declares a production design rule that runs on new and updated entities with a data source
 * connection; its Validate method performs no checks.
 */
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.ProductionDesigns
{
    [DisplayName("生产设计")]
    [Description("生产设计")]
    public class ProductionDesignValidate : EntityRule<ProductionDesign>
    {
        public ProductionDesignValidate()
        {
            // The OR-combined flags make the rule apply to entities in either state.
            this.Scope = EntityStatusScopes.New | EntityStatusScopes.Updated;
            this.ConnectToDataSource = true;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
           
        }

    }
}
