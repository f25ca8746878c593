/*
 * Maps the panel-barcode entity to table ELEC_PANEL_BARCODE with every property as a column,
 * enables phantoms, and indexes the panel code, serial number and work order columns.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.MES.PanelBindings
{
    internal class PanelAndBarcodeConfig : EntityConfig<PanelAndBarcode>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("ELEC_PANEL_BARCODE").MapAllProperties();

            Meta.EnablePhantoms();

            this.Meta.Property(PanelAndBarcode.PanelCodeProperty).ColumnMeta.HasIndex();
            this.Meta.Property(PanelAndBarcode.SNProperty).ColumnMeta.HasIndex();
            this.Meta.Property(PanelAndBarcode.WorkOrderIdProperty).ColumnMeta.HasIndex();
        }
    }

}
