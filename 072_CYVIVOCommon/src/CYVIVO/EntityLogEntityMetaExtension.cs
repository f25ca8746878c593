/*
 * Sets or clears the "@IsEntityLogEnabled" extended property on an entity's metadata; unlike the
 * other switches here it maps no column and only records the flag.
 */
using CYVIVO.MetaModel;

namespace CYVIVO
{
    public static class EntityLogEntityMetaExtension
    {
        public const string IsEntityLogEnabled = "@IsEntityLogEnabled";
        /// <summary> 启用实体日志拦截器，记录实体状态变化 </summary>
        public static void EnableEntityLog(this EntityMeta meta)
        {
            meta.SetExtendedProperty(IsEntityLogEnabled, true);
        }
        public static void DisableEntityLog(this EntityMeta meta)
        {
            meta.SetExtendedProperty(IsEntityLogEnabled, false);
        }
    }
}
