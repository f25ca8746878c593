/*
 * Maps SmartLight to table SMART_LIGHT with all registered properties mapped and phantoms enabled.
 */
using CYVIVO.MetaModel;

namespace CYVIVO.ZENNOTIA.BaseData.SmartLights
{
    /// <summary>
    /// 智能灯数据模型
    /// </summary>
    public class AndonBaseConfig : EntityConfig<SmartLight>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("SMART_LIGHT").MapAllProperties();
            this.Meta.EnablePhantoms();
        }
    }
}
