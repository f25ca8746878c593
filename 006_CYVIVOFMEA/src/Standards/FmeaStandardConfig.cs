/*
 * Maps FmeaStandard to the FMEA_STD table with all its properties mapped, and turns on phantom
 * support.
 */
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.Standards
{
    /// <summary>
    /// FMEA风险评估标准的元数据配置类
    /// </summary>
    class FmeaStandardConfig : EntityConfig<FmeaStandard>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_STD").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
