/*
 * Blocks deleting a routing version while any process BOM rows still exist for it.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.Elec.MES.Routings
{
    public class ProductRoutingVersionDeleteRule : EntityRule<ProductRoutingVersion>
    {
        public ProductRoutingVersionDeleteRule()
        {
            // Runs only for entities marked deleted, unlike the add/modify rule.
            this.Scope = EntityStatusScopes.Deleted;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ProductRoutingVersion prrv = entity as ProductRoutingVersion;
            // The check is done by the version's Id, through ElecRoutingController.
            bool exited = AppRuntime.Service.Resolve<ElecRoutingController>().ProductRoutingBomsExists(prrv.Id);
            if (exited)
            {
                e.BrokenDescription = "工序BOM明细表中数据不为空，不允许删除！请先删除工序BOM明细数据。";
            }
        }
    }
}
