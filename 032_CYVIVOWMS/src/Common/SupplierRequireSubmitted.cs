/*
 * Saves a supplier's attached SupplierRequire after the supplier itself is saved, reading it from
 * the extension property. On insert or update it creates a default record when none is attached,
 * or saves a changed one stamped with the supplier's Id. On delete it deletes the attached record.
 */
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using System;
using System.ComponentModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 供应商保存后保存送货要求
    /// </summary>
    [DisplayName("供应商保存后保存送货要求")]
	[Description("供应商保存后保存送货要求")]
	
    public class SupplierRequireSubmitted : OnSubmitted<Supplier>
	{
        protected override void Invoke(Supplier entity, EntitySubmittedEventArgs e)
        {
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                var supplierRequire = entity.GetProperty(SupplierRequireDetailProperty.SupplierRequireProperty);
                if (supplierRequire == null)
                {
                    // The supplier has already been saved at this point, so entity.Id is available
                    // as the foreign key.
                    supplierRequire = new SupplierRequire { SupplierId = entity.Id };
                    RepositoryFactory.Save(supplierRequire);
                    supplierRequire.MarkSaved();
                    return;
                }
                // Unchanged records are skipped. A changed record with Id 0 has never been stored,
                // so it is forced to New and Save inserts it rather than updating it.
                if (supplierRequire.PersistenceStatus != PersistenceStatus.Unchanged)
                {
                    if (supplierRequire.Id == 0)
                        supplierRequire.PersistenceStatus = PersistenceStatus.New;
                    supplierRequire.SupplierId = entity.Id;
                    RepositoryFactory.Save(supplierRequire);
                    supplierRequire.MarkSaved();
                }
            }
            else if (e.Action == SubmitAction.Delete)
            {
                var supplierRequire = entity.GetProperty(SupplierRequireDetailProperty.SupplierRequireProperty);
                // When no requirement is attached, nothing is deleted.
                if (supplierRequire != null)
                {
                    supplierRequire.PersistenceStatus = PersistenceStatus.Delete;
                    RepositoryFactory.Save(supplierRequire);
                }
            }
        }

    }
}
