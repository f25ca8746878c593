/*
 * Maps every registered CarLog property to the CAR_LOG table and enables phantoms for this entity.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.WMS.Receipt.Cars
{
    internal class CarLogConfig : EntityConfig<CarLog>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("CAR_LOG").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
