/*
 * A validation rule that runs on add and update. It marks a DemandMaterial as broken when
 * DemandMaterialService reports that another row already has the same demand type, product and
 * item combination.
 */
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Core.Common.Service;
using CYVIVO.Domain;
using CYVIVO.Domain.Query;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.APS.Kitting.DemandMaterials.Services;
using System.ComponentModel;
using CYVIVO.Services;

namespace CYVIVO.APS.Kitting.DemandMaterials
{
    [DisplayName("数据验证")]
    [Description("需求类型,产品,物料组合必须唯一")]
    public class DemandMaterialOnly : EntityRule<DemandMaterial>
    {
        public DemandMaterialOnly() 
        {
            // The check runs only for added and updated entities, not for deletes.
            this.Scope = EntityStatusScopes.Add | EntityStatusScopes.Update;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var dm = entity as DemandMaterial;
            var result = AppRuntime.Service.Resolve<DemandMaterialService>().DemandMaterialOnly(dm);
            // Setting BrokenDescription marks the entity invalid; nothing is set when no duplicate
            // is found.
            if (result) e.BrokenDescription = "需求类型,产品,物料组合必须唯一".L10N();
        }
    }
}
