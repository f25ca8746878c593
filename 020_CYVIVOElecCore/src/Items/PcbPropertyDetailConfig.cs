/*
 * Maps PcbPropertyDetail to table ITEM_PCB_DTL with all its properties and enables phantoms.
 */
using CYVIVO.Core;
using CYVIVO.MetaModel;

namespace CYVIVO.Elec.Core.Items
{
    internal class PcbPropertyDetailConfig : EntityConfig<PcbPropertyDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("ITEM_PCB_DTL").MapAllProperties();
            
            Meta.EnablePhantoms();
        }
    }
}
