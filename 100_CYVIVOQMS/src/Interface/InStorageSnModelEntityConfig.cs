/*
 * Defines InStorageSnModel as a read-only database view over packing-label serial numbers. The
 * view keeps only serials that are in storage and enriches each one with its label details, item
 * data and warehouse. MapView supplies the query, and MapAllProperties binds the entity's
 * properties to the projected columns.
 */
using CYVIVO.MES.ProductionNotes;
using CYVIVO.MetaModel;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;
using System.Linq.Expressions;
using CYVIVO.QMS.CurvedCheckAgains;

namespace CYVIVO.QMS.Interface
{
    #region InStorageSnModelEntityConfig
    internal class InStorageSnModelEntityConfig : EntityConfig<InStorageSnModel>
    {
        protected override void ConfigMeta()
        {
            // Each serial is inner-joined to its label extension and to its item, so serials
            // missing either one drop out. The warehouse is left-joined, then rows whose warehouse
            // code equals "J002" are excluded. Storage_Location_Code goes through the serial's
            // StorageLocation reference. The final Where compares the state as an int against
            // PackingLabelSNState.HasInStorage. As a result, labels in any other state never
            // appear in this view.
            this.Meta.MapView(() => DB.Query<WMS.Common.PackingLabelSn>("sn")
                                        .Join<WMS.Common.PackingLabelEx>((sn, ex) => sn.PackingLabelId == ex.Id)
                                        .Join<Items.Item>((sn, i) => sn.ItemId == i.Id)
                                        .LeftJoin<Warehouses.Warehouse>((sn, w) => sn.WarehouseId == w.Id)
                                        .Where<Warehouses.Warehouse>((sn, w) => w.Code != "J002")
                                        .Select<WMS.Common.PackingLabelEx, Warehouses.Warehouse, Items.Item>((x, ex, w, i) => new
                                        {
                                            x.Id,
                                            Sn = x.Sn,
                                            Contract_No = x.ProjectNo,
                                            Production_Note_No = x.TaskNo,
                                            Volume_No = ex.VolumeNo,
                                            Volume_No_Sortie = ex.VolumeNoSortie,
                                            S_N_State = x.SNState,
                                            Machine_No = ex.MachineNo,
                                            Specification_Model = i.SpecificationModel,
                                            Warehouse_Code = w.Code,
                                            Storage_Location_Code = x.StorageLocation.Code,
                                            Tufting_Machine = ex.TuftingMachine,
                                            Item_Code = i.Code,
                                            Parent_Label = ex.PackageNo,
                                            Qty = ex.Qty
                                        }).Where(p => (int)p.SNState == (int)WMS.Common.PackingLabelSNState.HasInStorage)
            );
            // Must run after MapView so that the properties bind to the view's projected columns
            // rather than to a table.
            this.Meta.MapAllProperties();
            // The view rows are flat and carry no parent-child structure.
            this.Meta.IsTreeEntity = false;
        }
    }
#endregion
}
