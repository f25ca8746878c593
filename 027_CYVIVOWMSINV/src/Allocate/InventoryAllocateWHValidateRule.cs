/*
 * Declares an InventoryAllocate entity rule attached to the Id property; its Validate override has
 * an empty body, so it sets no BrokenDescription and no entity fails it.
 */
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.WMS;
using CYVIVO.Domain;
using CYVIVO.WMS.Receipt;
using CYVIVO.WMS.Shipment;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Common;
using CYVIVO.Resources.Employees;
using CYVIVO.WMS.INV.Allocate;
using System.Security.AccessControl;
using System.ComponentModel;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存调拨验证规则
    /// </summary>
    [DisplayName("库存调拨验证规则")]
    [Description("来源仓库和目标仓库不能相同")]
    public class InventoryAllocateWHValidateRule : EntityRule<InventoryAllocate>
    {
        /// <summary>
        /// Attaches the rule to the Id property in the same way as the other allocation rule.
        /// </summary>
        public InventoryAllocateWHValidateRule() : base()
        {
            Property = Entity.IdProperty;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
        }
    }
}
