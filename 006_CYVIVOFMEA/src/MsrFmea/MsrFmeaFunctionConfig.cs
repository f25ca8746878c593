/*
 * Maps MsrFmeaFunction to table FMEA_MSR_FUN, maps all of its properties and enables phantoms in
 * the entity metadata.
 */
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.FMEA.MsrFmea
{
    #region 元数据配置
    internal  class MsrFmeaFunctionConfig : EntityConfig<MsrFmeaFunction>
    {
	    protected override void ConfigMeta()
        {
            Meta.MapTable("FMEA_MSR_FUN").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
    #endregion

}
