/*
 * Maps BtCmdPrint to the BT_CMD_PT table with every property mapped and phantom support turned on.
 * Validations come only from the base class.
 */
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Common;
using CYVIVO.EventMessages;
using CYVIVO.Warehouses.BtCmdPrints;

namespace CYVIVO.WMS.BtCmdPrints
{
    class BtCmdPrintConfig : EntityConfig<BtCmdPrint>
    {
        protected override void ConfigMeta()
        {
            Meta
                .MapTable("BT_CMD_PT")
                .MapAllProperties();
            
            Meta.EnablePhantoms();
        }

        protected override void AddValidations(IValidationDeclarer rules)
        {
            // No extra rules are declared here. New ones would be added after this base call.
            base.AddValidations(rules);
            
        }
    }
}
