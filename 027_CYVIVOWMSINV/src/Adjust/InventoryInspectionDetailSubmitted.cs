/*
 * Registers a submit handler for InventoryInspectionDetail entities through OnSubmitted; its
 * Invoke override has an empty body, so submitting such an entity runs nothing here.
 */
using System.ComponentModel;
using CYVIVO.WMS.INV.Inspection;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO;

namespace CYVIVO.WMS.INV.Adjust
{
    /// <summary>
    /// 库存报检明细保存物料扩展属性
    /// </summary>
    [DisplayName("库存报检明细保存物料扩展属性")]
    [Description("库存报检明细物料扩展属性")]
    public class InventoryInspectionDetailSubmitted : OnSubmitted<InventoryInspectionDetail>
    {
        protected override void Invoke(InventoryInspectionDetail entity, EntitySubmittedEventArgs e)
        {
        }
    }
}
