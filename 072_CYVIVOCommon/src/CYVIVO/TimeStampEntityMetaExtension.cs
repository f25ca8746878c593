/*
 * Switches timestamps for one entity type: enabling makes the long TIME_STAMP property
 * serializable for that type, sets "@IsTimeStampEnabled" and maps it as a column flagged
 * IsTimeStamp, and disabling clears the flag and unmaps it.
 */
using CYVIVO.Common.TimeStamp;
using CYVIVO.MetaModel;

namespace CYVIVO
{
    public static class TimeStampEntityMetaExtension
    {
        public static void EnableTimeStamp(this EntityMeta meta)
        {
            TimeStampExtension.TIME_STAMPProperty.OverrideMeta(meta.EntityType, new Domain.PropertyMetadata<long>(), m => m.Serializable = true);
            meta.SetExtendedProperty("@IsTimeStampEnabled", true);
            meta.Property(TimeStampExtension.TIME_STAMPProperty).MapColumn().IsTimeStamp = true;
        }

        public static void DisableTimeStamp(this EntityMeta meta)
        {
            meta.SetExtendedProperty("@IsTimeStampEnabled", false);
            meta.Property(TimeStampExtension.TIME_STAMPProperty).DontMapColumn();
        }
    }
}
