/*
 * Maps ItemStorage onto the WIP_WH_ITEM table with every registered property as a column, turns on
 * phantoms, and adds no validations beyond the base rules.
 */
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.WMS.Common;

namespace CYVIVO.MES.Storages
{
    internal class ItemStorageLocationConfig : EntityConfig<ItemStorage>
    {
        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
        }
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_WH_ITEM")
                .MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
