/*
 * Maps every CostCenter property to table Cost_Center and enables phantoms; it declares no
 * validation beyond the entity's attributes.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ZENNOTIA.BaseData.CostCenters
{
    /// <summary>
    /// EntityConfig : CostCenterConfig
    /// </summary>
    internal class CostCenterConfig : EntityConfig<CostCenter>
    {
        protected override void ConfigMeta()
        {
            //Table： Cost_Center
            Meta.MapTable("Cost_Center").
                MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
