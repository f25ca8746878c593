/*
 * Adds a non-serialized double property named INDEX_ to every Entity, with GetIndex and SetIndex
 * extension methods that read and write it as an ordering number.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
using System;

namespace CYVIVO.Common.Sort {
    [CompiledPropertyDeclarer]
    public static class SortExtension {
        public const string IsSortEnabled = "@IsSortEnabled";

        [Label("排序序号")]
        public static readonly Property<double> INDEX_Property = P<Entity>.RegisterExtension(
            "INDEX_" , typeof( SortExtension ) ,
            new PropertyMetadata<double> { Serializable = false }
        );

        public static double GetIndex( this Entity me ) {
            // The stored value goes through ConvertTo with 0 as the fallback default.
            return ((object)me.GetProperty( INDEX_Property )).ConvertTo<double>( 0d , true );
        }

        public static void SetIndex( this Entity me , double value ) {
            me.SetProperty( INDEX_Property , value );
        }
    }
}
