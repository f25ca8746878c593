/*
 * Describes a .NET type for display: the Type itself, its short name, and the simple name of the
 * assembly that declares it. The Type constructor fills all three at once, while the empty
 * constructor leaves them unset.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
using System.Reflection;

namespace CYVIVO.Dashboard.ViewModels
{
    [Serializable]
    [RootEntity]
    public class AssemblyViewModel : ViewModel
    {
        public AssemblyViewModel() { }

        /// <summary>
        /// classType must not be null, since its Name and Assembly are read right away.
        /// </summary>
        public AssemblyViewModel(Type classType)
        {
            this.ClassType = classType;
            this.Name = this.ClassType.Name;
            // GetName().Name is the simple assembly name, without version, culture or key token.
            this.Assembly = this.ClassType.Assembly.GetName().Name;
        }

        public static readonly Property<Type> ClassTypeProperty = P<AssemblyViewModel>.Register(e => e.ClassType);
        public Type ClassType
        {
            get { return GetProperty(ClassTypeProperty); }
            set { SetProperty(ClassTypeProperty, value); }
        }

        [Label("名称")]
        public static readonly Property<string> NameProperty = P<AssemblyViewModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        [Label("程序集")]
        public static readonly Property<string> AssemblyProperty = P<AssemblyViewModel>.Register(e => e.Assembly);
        public string Assembly
        {
            get { return GetProperty(AssemblyProperty); }
            set { SetProperty(AssemblyProperty, value); }
        }
    }
}
