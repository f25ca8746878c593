/*
 * Entity-level rule that rejects a DemandMaterial having neither a demand type nor a product, so
 * at least one of the two must be filled in.
 */
using System.ComponentModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.APS.Common.MrpDatas;

namespace CYVIVO.APS.Kitting.DemandMaterials
{
    [DisplayName("数据验证")]
    [Description("需求类型和产品编码必须录入其中之一")]
    public class DemandMateriaDemandTypeProductNulllRule : EntityRule<DemandMaterial>
    {
        public DemandMateriaDemandTypeProductNulllRule()
        {
            // Limits the check to entities in the Created or Modified state.
            Scope = EntityStatusScopes.Created | EntityStatusScopes.Modified;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            DemandMaterial obj = entity as DemandMaterial;
            if (!obj.DemandType.HasValue && obj.Product == null)
            {
                e.BrokenDescription = "需求类型和产品编码必须录入其中之一".L10N();
            }
        }
    }
}
