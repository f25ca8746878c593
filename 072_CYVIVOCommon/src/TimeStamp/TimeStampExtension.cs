/*
 * Registers a non-serialized long TIME_STAMP extension property on Entity with static get and set
 * helpers. IsTimeStampEnabled is the meta key that TimeStampInterceptor reads.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System;

namespace CYVIVO.Common.TimeStamp {
    [CompiledPropertyDeclarer]
    public class TimeStampExtension {
        public const string IsTimeStampEnabled = "@IsTimeStampEnabled";

        public static readonly Property<long> TIME_STAMPProperty = P<Entity>.RegisterExtension(
            "TIME_STAMP" , typeof( TimeStampExtension ) ,
            new PropertyMetadata<long> { Serializable = false }
        );

        public static long GetTimeStamp( Entity me ) {
            return me.GetProperty( TIME_STAMPProperty );
        }

        public static void SetTimeStamp( Entity me , long? value ) {
            // A null long? boxes to a null object, so a null argument is passed on as null, not as
            // 0.
            me.SetProperty( TIME_STAMPProperty , (object)value );
        }
    }
}
