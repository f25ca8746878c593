/*
 * Maps every AndonBase property to table MES_ANDON and enables phantoms; this config is public,
 * while the other configs here are internal.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ZENNOTIA.BaseData.Andons
{
    /// <summary>
    /// EntityConfig : AndonBaseConfig
    /// </summary>
    public class AndonBaseConfig : EntityConfig<AndonBase>
    {
        protected override void ConfigMeta()
        {
            //Table： MES_ANDON
            Meta.MapTable("MES_ANDON").
                MapAllProperties();

            Meta.EnablePhantoms();
        }
    }
}
