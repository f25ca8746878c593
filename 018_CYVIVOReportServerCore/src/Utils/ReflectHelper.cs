/*
 * Extension methods that use reflection on an object's runtime type to read and write its
 * non-public instance fields and properties and to call its non-public instance methods.
 */
namespace CYVIVO.ReportServerCore.Utils
{
    public static class ReflectHelper
    {
        public static T GetPrivateField<T>(this object instance, string fieldname)
        {
            // Only non-public instance members match, so public, static and base-class private
            // members are not found; a missing name leaves null and the call throws
            // NullReferenceException.
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // The cast unboxes value types, so T must match exactly: an int field read as long
            // throws InvalidCastException.
            return (T)instance.GetType().GetField(fieldname, flags).GetValue(instance);
        }

        public static T GetPrivateProperty<T>(this object instance, string propertyname)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            return (T)instance.GetType().GetProperty(propertyname, flags).GetValue(instance, null);
        }

        public static void SetPrivateField(this object instance, string fieldname, object value)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            instance.GetType().GetField(fieldname, flags).SetValue(instance, value);
        }
        public static void SetPrivateProperty(this object instance, string propertyname, object value)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            instance.GetType().GetProperty(propertyname, flags).SetValue(instance, value, null);
        }
        public static T CallPrivateMethod<T>(this object instance, string name, params object[] param)
        {
            var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
            // Overloads sharing the name make GetMethod throw AmbiguousMatchException; a void
            // method returns null, castable only to a reference or nullable T.
            return (T)instance.GetType().GetMethod(name, flags).Invoke(instance, param);
        }
    }
}
