/*
 * Three list "add" commands create property-value rows under the record selected in the parent
 * view: a work order, a work order BOM line, or a work order process BOM line. Each CanExecute
 * enables the command only when the view allows adding and the parent's current record has the
 * expected type and a product or item set. Each CreateNewItem takes the row built by
 * ListAddCommand, casts it to PropertyValueViewModel, and stamps it with the parent's runtime
 * type, Id and product or item id. CreateNewItem assumes CanExecute has already passed.
 */
using CYVIVO.Items.ViewModels;
using System;
using DevExpress.Xpf.Core;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using CYVIVO.Domain;
using CYVIVO.MES;
using CYVIVO.Wpf.Command;
using CYVIVO.MES.WorkOrders;

namespace CYVIVO.Wpf.MES.WorkOrders.Commands
{
   [Command(Label = "添加", ImageName = CommandImageNames.AddEntity, GroupType = 10)]
    public class AddWoPropertyValueCommand : ListAddCommand
    {
        /// <summary>
        /// The null-conditional on Parent and the type test mean that a missing parent, or a parent
        /// showing another entity type, disables the command instead of throwing.
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            var workOrder = view.Parent?.Current as WorkOrder;
            if (view.CanAddItem() && workOrder != null && workOrder.Product != null)
            { return true; }
            return false;
        }

        /// <summary>
        /// The `as` casts are dereferenced without checks, so a non-PropertyValueViewModel base
        /// item or a parent of another type would throw NullReferenceException here.
        /// </summary>
        protected override Entity CreateNewItem()
        {
            var propValue = base.CreateNewItem() as PropertyValueViewModel;
            var workOrder = this.View.Parent.Current as WorkOrder;
            // GetType records the concrete runtime type, which may be a subclass of WorkOrder, not
            // necessarily WorkOrder itself.
            propValue.Type = workOrder.GetType();
            propValue.ParentId = workOrder.Id;
            // The Product check repeats CanExecute's precondition, so ItemId is left at its
            // default when no product is loaded.
            if(workOrder.Product != null) propValue.ItemId = workOrder.ProductId;

            return propValue;
        }
    }
   [Command(Label = "添加", ImageName = CommandImageNames.AddEntity, GroupType = 10)]
    public class AddWoBomPropertyValueCommand : ListAddCommand
    {
        /// <summary>
        /// This works like the work order version, but it needs a WorkOrderBom whose Item is set.
        /// </summary>
        public override bool CanExecute(ListLogicalView view)
        {
            var workOrder = view.Parent?.Current as WorkOrderBom;
            if (view.CanAddItem() && workOrder != null && workOrder.Item != null)
            { return true; }
            return false;
        }

        protected override Entity CreateNewItem()
        {
            var propValue = base.CreateNewItem() as PropertyValueViewModel;
            var workOrder = this.View.Parent.Current as WorkOrderBom;
            // The type, parent id and item id are filled the same way as for a work order, using
            // the BOM line's ItemId instead of ProductId.
            propValue.Type = workOrder.GetType();
            propValue.ParentId = workOrder.Id;
            if (workOrder.Item != null) propValue.ItemId = workOrder.ItemId;

            return propValue;
        }
    }
   [Command(Label = "添加", ImageName = CommandImageNames.AddEntity, GroupType = 10)]
    public class AddWoProcessBomPropertyValueCommand : ListAddCommand
    {
        public override bool CanExecute(ListLogicalView view)
        {
            // This needs a WorkOrderProcessBom with an Item; otherwise it is the same as the BOM
            // command.
            var workOrder = view.Parent?.Current as WorkOrderProcessBom;
            if (view.CanAddItem() && workOrder != null && workOrder.Item != null)
            { return true; }
            return false;
        }

        protected override Entity CreateNewItem()
        {
            var propValue = base.CreateNewItem() as PropertyValueViewModel;
            var workOrder = this.View.Parent.Current as WorkOrderProcessBom;
            propValue.Type = workOrder.GetType();
            propValue.ParentId = workOrder.Id;
            if (workOrder.Item != null) propValue.ItemId = workOrder.ItemId;

            return propValue;
        }
    }
}
