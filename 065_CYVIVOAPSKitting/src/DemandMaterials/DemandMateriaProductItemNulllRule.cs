/*
 * Validation rule bound to the Item property: choosing an item while Product is empty breaks the
 * rule, so a product must be picked first.
 */
using System.ComponentModel;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Serialization;
using CYVIVO.Domain.Validation;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.APS.Common.MrpDatas;

namespace CYVIVO.APS.Kitting.DemandMaterials
{
    [DisplayName("数据验证")]
    [Description("必须先选择产品才能选择物料")]
    public class DemandMateriaProductItemNulllRule: PropertyRule<DemandMaterial>
    {
        protected override IManagedProperty Property
        {
            get { return DemandMaterial.ItemProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            DemandMaterial obj = entity as DemandMaterial;
            // Unlike the DemandType item rule, this check ignores DemandType; an item without a
            // product breaks it either way.
            if (obj.Item != null && obj.Product==null)
            {
                e.BrokenDescription = "必须先选择产品才能选择物料!".L10N();
            }
        }
    }
}
