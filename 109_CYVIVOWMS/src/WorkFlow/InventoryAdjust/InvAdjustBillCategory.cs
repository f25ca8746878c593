/*
 * Defines the inventory-adjustment workflow category, naming it and giving it a config object that
 * holds a warehouse code.
 */
using System;
using CYVIVO.WorkFlow.Base.FlowDefinitions;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;

namespace CYVIVO.WMS.WorkFlow.InventoryAdjust
{
    [Serializable]
    public class InvAdjustBillCategory : WorkFlowCategoryBase
    {
        /// <summary>
        /// The controller looks up enabled workflow definitions by this name.
        /// </summary>
        public static readonly string CategoryName="库存调整";
        public InvAdjustBillCategory()
        {
            this.Name = CategoryName;
            this.Config = new InvAdjustBillConfig();
        }
    }
}
