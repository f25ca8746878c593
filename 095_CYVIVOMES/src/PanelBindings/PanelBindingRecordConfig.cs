/*
 * Sets up metadata for PanelBindingRecord entities. First, a chosen set of record properties is
 * passed to MapView. Next, every property is mapped with MapAllProperties. Last, phantoms are
 * turned off for this entity. All three steps run inside the ConfigMeta override.
 */
namespace CYVIVO.MES.PanelBindings
{
    using CYVIVO.MetaModel;

    internal class PanelBindingRecordConfig : EntityConfig<PanelBindingRecord>
    {
        protected override void ConfigMeta()
        {
            // Each lambda names one static property descriptor on PanelBindingRecord, so property
            // names are checked at compile time rather than written as strings.
            this.Meta.MapView(() => PanelBindingRecord._.PanelCode, () => PanelBindingRecord._.Board, () => PanelBindingRecord._.PanelBindingBoardCode, () => PanelBindingRecord._.PanelBindingQty, () => PanelBindingRecord._.PanelScrapQty, () => PanelBindingRecord._.CornerBarcode, () => PanelBindingRecord._.EndBoardSide, () => PanelBindingRecord._.PanelQty, () => PanelBindingRecord._.OriginalPanelQty, () => PanelBindingRecord._.BoardSnQty, () => PanelBindingRecord._.WIPOrder, () => PanelBindingRecord._.IssueWIPProcessStep, () => PanelBindingRecord._.OperationMO, () => PanelBindingRecord._.WO, () => PanelBindingRecord._.PanelUnpickedQty, () => PanelBindingRecord._.Item, () => PanelBindingRecord._.IssueWIPProcessStep, () => PanelBindingRecord._.UnpickQty, () => PanelBindingRecord._.PanelScrapControl, () => PanelBindingRecord._.PanelScrapRestoration, () => PanelBindingRecord._.ProcessResources);
            this.Meta.MapAllProperties();

            this.Meta.DisablePhantoms();
        }
    }
}
