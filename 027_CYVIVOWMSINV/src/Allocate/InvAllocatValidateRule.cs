/*
 * Checks an InventoryAllocate before it is accepted and reports problems through
 * RuleArgs.BrokenDescription. The header flag is checked against the requirement rows first. Each
 * detail line is then checked for its quantity and for whether its locations belong to the header
 * warehouses. Each requirement row is then checked for quantity, extended property, and the
 * warehouse of its area and location. Detail-line failures assign the message, so a later failure
 * replaces an earlier one, while requirement-row failures append with a </br> break onto whatever
 * text is already there.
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
using CYVIVO.Core.Enums;


namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存调拨验证规则
    /// </summary>
    [DisplayName("库存调拨验证规则")]
    [Description("库存调拨验证规则")]
    public class InvAllocatValidateRule : EntityRule<InventoryAllocate>
    {
        public InvAllocatValidateRule() : base()
        {
            // The checks span the whole order and its child lists, so the rule is attached to the
            // Id property rather than to one business field.
            Property = Entity.IdProperty;
        }

        protected override void Validate(IEntity entity, RuleArgs e)
        {
            var invallocate = entity as InventoryAllocate;
            // Only an explicit true on IsDemandAllocate triggers this; a no-demand order must have
            // zero requirement rows, while a false flag allows any number.
            if (invallocate.IsDemandAllocate == true && invallocate.RequirementList.Count >0)  //无需求单
            {
                e.BrokenDescription = "勾选了无需求调拨，需求明细行不能有数据".L10N();
            }
            if (invallocate.InventoryAllocateDetailList.Count > 0)
            {
                invallocate.InventoryAllocateDetailList.ForEach(p => {
                    // Zero counts as invalid too: an AssignQty of 0 fails, 0.5 passes.
                    if (p.AssignQty <= 0)
                    {
                        e.BrokenDescription = "明细行物料[{0}]的调拨数量不能小于等于0,请修改调拨数".L10nFormat(p.Item.Code);
                    }
                    // A line without a source location skips this check; otherwise that location's
                    // WarehouseId must equal the header SourceWHId.
                    if (p.SourceStorageLocation != null && invallocate.SourceWHId != p.SourceStorageLocation.WarehouseId)
                    {
                        e.BrokenDescription = "明细行中的来源库位不是表头填写的来源仓库下的库位".L10N();
                    }
                    // For Shifting orders the target location must sit in the source warehouse;
                    // for every other order type it must sit in the target warehouse. A null
                    // target location skips either check.
                    if (invallocate.OrderType != OrderType.Shifting)
                    {
                       if(p.TargetLocation != null && invallocate.TargetWHId != p.TargetLocation.WarehouseId)
                       {
                            e.BrokenDescription = "订单类型不是两步调拨时,明细行中的目标库位不是表头填写的目标仓库下的库位".L10N();
                       }

                    }
                    else
                    {
                        if (p.TargetLocation != null && invallocate.SourceWHId != p.TargetLocation.WarehouseId)
                        {
                            e.BrokenDescription = "订单类型是两步调拨时,明细行中的目标库位不是表头填写的来源仓库下的库位".L10N();
                        }
                    }
                });
            }
            if (invallocate.RequirementList.Count > 0)
            {
                invallocate.RequirementList.ForEach(p => {
                    // Rows without an item skip both the quantity and the extended-property
                    // checks; a RequireQty of 0 fails here as well as negatives.
                    if (p.Item != null && p.RequireQty <= 0)
                    {
                        e.BrokenDescription += "需求行物料[{0}]的需求数不能小于0,请修改需求数</br>".L10nFormat(p.Item.Code);
                    }
                    if (p.Item != null && p.Item.EnableExtendProperty && p.ItemExtProp.IsNullOrEmpty())
                    {
                        e.BrokenDescription += "物料[{0}]启用了扩展属性，需求页签的物料扩展属性栏位不能为空</br>".L10nFormat(p.Item.Code);
                    }
                    // Both the appointed area and the appointed location of a requirement row are
                    // compared with the source warehouse, not the target; a null reference skips
                    // its own check.
                    if (p.StorageArea != null && invallocate.SourceWHId != p.StorageArea.WarehouseId)
                    {
                        e.BrokenDescription +=  "需求行的指定库区不是表头填写的来源仓库下的库区</br>".L10N();
                    }
                    if (p.AppointLocation != null && invallocate.SourceWHId != p.AppointLocation.WarehouseId)
                    {
                        e.BrokenDescription +=  "需求行的指定库位不是表头填写的来源仓库下的库位</br>".L10N();
                    }
                });
            }
        }
        
    }

}
