// Stand-in for DevExpress MVVM (DevExpress.Mvvm.UI, not served): the attribute that names the type a behaviour attaches
// to. No DevExpress behaviour is rebuilt.
using System;

namespace DevExpress.Mvvm.UI.Interactivity
{
    /// <summary>Names the type of object a behaviour attaches to.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class TargetTypeAttribute : Attribute
    {
        public TargetTypeAttribute(Type targetType) { this.TargetType = targetType; }

        public Type TargetType { get; }
    }
}
