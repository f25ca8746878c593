/*
 * Declares the VERSION_ (int) and SOURCE_ID_ (double) extension properties on every Entity, with
 * extension-method accessors and the metadata key marking versioning as enabled. Both properties
 * are not serialized unless EnableVersion overrides them for a type.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Common.Version
{
    [CompiledPropertyDeclarer]
    public static class VersionExtension
    {
        public const string IsVersionEnabled = "EntityConvention@IsVersionEnabled";

        [Label("实体版本号")]
        public static readonly Property<int> VERSION_Property = P<Entity>.RegisterExtension("VERSION_", typeof(VersionExtension), new PropertyMetadata<int>() { Serializable = false });

        [Label("实体版本来源Id")]
        public static readonly Property<double> SOURCE_ID_Property = P<Entity>.RegisterExtension("SOURCE_ID_", typeof(VersionExtension), new PropertyMetadata<double>() { Serializable = false });

        public static int GetVersion(this Entity me)
        {
            return me.GetProperty(VERSION_Property);
        }

        public static void SetVersion(this Entity me, int value)
        {
            me.SetProperty(VERSION_Property, value);
        }

        public static double GetSourceId(this Entity me)
        {
            // The stored value goes through ConvertTo with 0.0 as the fallback.
            return me.GetProperty(SOURCE_ID_Property).ConvertTo(0.0);
        }

        public static void SetSourceId(this Entity me, double value)
        {
            me.SetProperty(SOURCE_ID_Property, value);
        }
    }
}
