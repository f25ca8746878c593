/*
 * Maps SetTime to the APS_SET_TIME table with all properties and enables phantoms.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.APS.SetTimes
{
    internal class SetTimeConfig : EntityConfig<SetTime>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("APS_SET_TIME").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
