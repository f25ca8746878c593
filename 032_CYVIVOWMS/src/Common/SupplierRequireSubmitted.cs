using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Common;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Common
{
    [DisplayName("供应商保存后保存送货要求")]
    [Description("供应商保存后保存送货要求")]
    public class SupplierRequireSubmitted : OnSubmitted<Supplier>
    {
        /// <summary>
        /// Saves or deletes the attached delivery requirement after the supplier itself has been
        /// submitted.
        /// </summary>
        protected override void Invoke(Supplier entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                SupplierRequire supplierRequire = entity.GetProperty(SupplierRequireDetailProperty.SupplierRequireProperty);
                // With nothing attached, an empty requirement is created so the saved supplier
                // gets a requirement row.
                if (supplierRequire == null)
                {
                    supplierRequire = new SupplierRequire
                    {
                        SupplierId = entity.Id
                    };
                    RepositoryFactory.Save(supplierRequire);
                    // Marking saved keeps a later pass from writing the same object again.
                    supplierRequire.MarkSaved();
                }
                else if (supplierRequire.PersistenceStatus != PersistenceStatus.Unchanged)
                {
                    // An id of 0 means the row was never stored, so it is forced to New and
                    // inserted rather than updated.
                    if (supplierRequire.Id == default(double))
                    {
                        supplierRequire.PersistenceStatus = PersistenceStatus.New;
                    }
                    // Copied from the just-saved supplier, whose id is set only after its own
                    // insert.
                    supplierRequire.SupplierId = entity.Id;
                    RepositoryFactory.Save(supplierRequire);
                    supplierRequire.MarkSaved();
                }
            }
            else if (e.Action == SubmitAction.Delete)
            {
                SupplierRequire supplierRequire = entity.GetProperty(SupplierRequireDetailProperty.SupplierRequireProperty);
                if (supplierRequire != null)
                {
                    // Deleted along with the supplier so no requirement row is left pointing at
                    // it.
                    supplierRequire.PersistenceStatus = PersistenceStatus.Deleted;
                    RepositoryFactory.Save(supplierRequire);
                }
            }
        }
    }
}
