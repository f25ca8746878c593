/*
 * Prefills the document collection criteria with a work order id handed over through the shared
 * application item store, then clears that entry so the handoff applies only once.
 */
using Newtonsoft.Json;
using CYVIVO.Core.WorkOrders;
using CYVIVO.Domain;
using CYVIVO.ESop.Documents;
using CYVIVO.Wpf.Command;
using System;

namespace CYVIVO.Wpf.ESOP.Documents.Behaviors
{
    public class DocumentCollectionCriteriaBehavior : ViewBehavior
    {
        public static string DocumentKey = "WorkOrderId";
        protected override void OnAttach()
        {
            
                if ((Context.AppContext.Items.ContainsKey(DocumentCollectionCriteriaBehavior.DocumentKey) && Context.AppContext.Items[DocumentKey] != null))
                {
                    DocumentCollectionCriteria current = View.Current as DocumentCollectionCriteria;
                    // Unboxing to double means the caller must store the id as a double, because
                    // another numeric type throws on this cast.
                    double value = (double)Context.AppContext.Items[DocumentKey];
                    current.WorkOrder = RF.GetById<WorkOrder>(value, null);
                    current.WorkOrderId = value;
                    // Setting the entry to null fails the null check above on later attaches, so
                    // the same id is not applied again.
                    Context.AppContext.Items[DocumentKey] = null;
                }
            
        }
    }
}
