/*
 * Maps every attach property entity type T to the BD_ATT_PROP table, with all of its properties
 * mapped.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.AttachPropertys
{
    public class AttachPropertyConfig<T> : EntityConfig<T>
    {
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("BD_ATT_PROP").MapAllProperties();
        }
    }
}
