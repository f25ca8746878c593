/*
 * Maps the BjEquipHisRecord entity to the BJ_EQUIP_REC table and turns on phantoms for it.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.MES.Scadas
{
    class BJEquipHisRecordConfig : EntityConfig<BjEquipHisRecord>
    {
        protected override void ConfigMeta()
        {
            // All of the entity's properties are mapped to columns of that table.
            Meta.MapTable("BJ_EQUIP_REC").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
