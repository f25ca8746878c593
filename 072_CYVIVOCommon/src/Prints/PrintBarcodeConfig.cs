/*
 * Maps PrintBarcode to the PRT_BC table with every registered property as a column, and turns off
 * phantoms and data sync.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Prints
{
    internal class PrintBarcodeConfig : EntityConfig<PrintBarcode>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PRT_BC").MapAllProperties();
            Meta.DisablePhantoms();
            Meta.DisableDataSync();
        }
    }
}
