/*
 * Holds one link of a type hierarchy as an entity: ChildrenType and BaseType wrap runtime types as
 * MetaRuntimeType, and four string properties carry the name and full name of each. The string
 * properties are registered as view properties whose expressions read Name or FullName off the
 * referenced types. They also have setters, and ClassHierarchyController fills them directly when
 * it builds each row.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Reflection;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel.View;

namespace CYVIVO.Mda.Metadatas
{
    [Serializable]
    [RootEntity]
    [Label("类继承关系")]
    public class ClassHierarchy : DataEntity
    {
        /// <summary>
        /// The type whose base is being recorded; ClassHierarchyController fills it with the
        /// wrapped type from each step of the hierarchy walk.
        /// </summary>
        public static readonly CYVIVO.Domain.Property<MetaRuntimeType> ChildrenTypeProperty = P<ClassHierarchy>.Register(e => e.ChildrenType);
        public MetaRuntimeType ChildrenType
        {
            get { return GetProperty(ChildrenTypeProperty); }
            set { SetProperty(ChildrenTypeProperty, value); }
        }

        /// <summary>
        /// The direct base of ChildrenType, wrapped from Type.BaseType; the controller matches its
        /// FullName against other rows to pick a tree parent.
        /// </summary>
        public static readonly CYVIVO.Domain.Property<MetaRuntimeType> BaseTypeProperty = P<ClassHierarchy>.Register(e => e.BaseType);
        public MetaRuntimeType BaseType
        {
            get { return GetProperty(BaseTypeProperty); }
            set { SetProperty(BaseTypeProperty, value); }
        }

        /// <summary>
        /// View property over ChildrenType.Name; the other three string properties below follow the
        /// same pattern for the child full name, the base name and the base full name.
        /// </summary>
        [Label("子类名")]
        public static readonly CYVIVO.Domain.Property<String> ChildrenTypeNameProperty = P<ClassHierarchy>.RegisterView(e => e.ChildrenTypeName, p=>p.ChildrenType.Name);

        public String ChildrenTypeName
        {
            get { return GetProperty(ChildrenTypeNameProperty); }
            set { SetProperty(ChildrenTypeNameProperty, value); }
        }       
        


        [Label("子类全名")]
        public static readonly CYVIVO.Domain.Property<String> ChildrenTypeFullNameProperty = P<ClassHierarchy>.RegisterView(e => e.ChildrenTypeFullName, p => p.ChildrenType.FullName);

        public String ChildrenTypeFullName
        {
            get { return GetProperty(ChildrenTypeFullNameProperty); }
            set { SetProperty(ChildrenTypeFullNameProperty, value); }
        }

        
        [Label("基类名")]
        public static readonly CYVIVO.Domain.Property<String> BaseTypeNameProperty = P<ClassHierarchy>.RegisterView(e => e.BaseTypeName, p => p.BaseType.Name);

        public String BaseTypeName
        {

            get { return GetProperty(BaseTypeNameProperty); }
            set { SetProperty(BaseTypeNameProperty, value); }
        }

        [Label("基类全名")]
        public static readonly CYVIVO.Domain.Property<String> BaseTypeFullNameProperty = P<ClassHierarchy>.RegisterView(e => e.BaseTypeFullName, p => p.BaseType.FullName);

        public String BaseTypeFullName
        {
            get { return GetProperty(BaseTypeFullNameProperty); }
            set { SetProperty(BaseTypeFullNameProperty, value); }
        }



    }
}
