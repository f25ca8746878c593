/*
 * Declares IS_PHANTOM, a bool extension property registered on every Entity and not serialized by
 * default, with static get and set helpers; EntityMetaPhantomExtension maps it as a column per
 * entity type.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO
{
    [CompiledPropertyDeclarer]
    public class PhantomEntityExtension
    {
        [Label("幽灵属性")]
        public static readonly Property<bool> IS_PHANTOMProperty = P<Entity>.RegisterExtension(
             "IS_PHANTOM",
             typeof(PhantomEntityExtension),
             new PropertyMetadata<bool>() { Serializable = false }
        );

        public static bool GetIsPhantom(Entity me)
        {
            return me.GetProperty(IS_PHANTOMProperty);
        }

        public static void SetIsPhantom(Entity me, bool value)
        {
            me.SetProperty(IS_PHANTOMProperty, value);
        }
    }
}
