/*
 * Validation rule bound to the DemandType property: it marks the entity broken when a demand type
 * is set and an item is chosen but no product is.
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
    [Description("选择需求类型无法再选择物料")]
    public class DemandMateriaDemandTypeItemNulllRule : PropertyRule<DemandMaterial>
    {
        protected override IManagedProperty Property
        {
            get { return DemandMaterial.DemandTypeProperty; }
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            DemandMaterial obj = entity as DemandMaterial;
            // All three conditions must hold together; a missing DemandType or missing Item
            // passes.
            if (obj.DemandType!=null && obj.Product == null && obj.Item!=null)
            {
                e.BrokenDescription = "请选择产品再选择物料!".L10N();
            }
        }
    }
}
