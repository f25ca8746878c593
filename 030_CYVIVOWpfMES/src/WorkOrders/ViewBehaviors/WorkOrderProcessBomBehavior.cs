/*
 * A view behavior keeps a process BOM line's unit in step with its item. It follows the list
 * view's current row and moves a single PropertyChanged subscription from the previously current
 * line to the new one. When the Item property of that line changes to an item with a positive
 * ItemId, it copies the item's UnitId onto the line.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Wpf.Command;
using CYVIVO.MES.WorkOrders;
using CYVIVO.MES;
using System.ComponentModel;

namespace CYVIVO.Wpf.MES.WorkOrders.ViewBehaviors
{
    public class WorkOrderProcessBomBehavior : ViewBehavior
    {
        /// <summary>
        /// This is a reentrancy guard, so PropertyChanged events raised while UnitId is being set
        /// are ignored instead of handled recursively.
        /// </summary>
        bool isRun = false;
        /// <summary>
        /// This holds the line currently subscribed to, so its handler can be detached when the
        /// selection moves.
        /// </summary>
        Domain.Entity Current = null;

        protected override void OnAttach()
        {
            var view = View as ListLogicalView;
            if (view != null)
            {
                // Removing before adding keeps repeated attaches from subscribing the handler
                // twice.
                view.CurrentChanged -= this.ProcessBom_CurrentChanged;
                view.CurrentChanged += this.ProcessBom_CurrentChanged;
            }
        }

        void ProcessBom_CurrentChanged(object sender, EventArgs e)
        {
            var view = sender as ListLogicalView;
            if (view != null)
            {
                // Unsubscribing the old line first means edits to rows no longer selected do not
                // change their units.
                if(Current != null)
                {
                    Current.PropertyChanged -= ProcessBom_PropertyChanged;
                }
                var bom = view.Current as WorkOrderProcessBom;
                Current = bom;
                if(bom != null)
                {
                    // The handler is removed before it is added, so reselecting the same line
                    // still leaves one subscription.
                    bom.PropertyChanged -= ProcessBom_PropertyChanged;
                    bom.PropertyChanged += ProcessBom_PropertyChanged;
                }
            }
        }

        private void ProcessBom_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!isRun)
            {
                isRun = true;
                try
                {
                    if (e.PropertyName == WorkOrderProcessBom.ItemProperty.Name)
                    {
                        var bom = sender as WorkOrderProcessBom;
                        // A zero or negative ItemId, for example a cleared item, leaves UnitId
                        // unchanged.
                        if(bom != null && bom.ItemId > 0)
                        {
                            bom.UnitId = bom.Item.UnitId;
                        }
                    }
                }
                finally
                {
                    // The finally block resets the guard even if reading Item or setting UnitId
                    // throws, so later changes are still handled.
                    isRun = false;
                }
            }
        }
    }
}
