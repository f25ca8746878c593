/*
 * Validates an added or modified routing version in two steps: it rejects a duplicate product,
 * routing, version and segment combination, and it rejects the change while BOM rows exist.
 */
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;

namespace CYVIVO.Elec.MES.Routings
{
    public class ProductRoutingVersionRule : EntityRule<ProductRoutingVersion>
    {
        public ProductRoutingVersionRule()
        {
            Scope = EntityStatusScopes.AddModified;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            ProductRoutingVersion prv = entity as ProductRoutingVersion;
            ProductRoutingVersion prr = AppRuntime.Service.Resolve<ElecRoutingController>().GetProductRoutingVersion(prv.ProductId, prv.RoutingId, prv.RoutingVersionId, prv.ProcessSegmentId);
            // Excluding the version's own Id lets an update match its own stored record without
            // being flagged as a duplicate.
            if (prr != null && prr.Id != prv.Id)
            {
                e.BrokenDescription = "工序BOM主表已经存在相同数据，无法保存！";
            }
            // This check runs even after a duplicate is found, so when both hold, this message
            // replaces the first one.
            bool exited = AppRuntime.Service.Resolve<ElecRoutingController>().ProductRoutingBomsExists(prv.Id);
            if(exited)
            {
                e.BrokenDescription = "工序BOM明细表中数据不为空，不允许修改！";
            }
        }
    }
}
