/*
 * Carries one key, value and type, all as strings, in a ViewModel whose Key is its display member.
 */
using CYVIVO.Common;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System;

namespace CYVIVO.APS.Kitting.MrpAssignProjects.ViewModels
{
    /// <summary>
    /// DisplayMember names Key through nameof, so renaming the property keeps this attribute in
    /// step at compile time.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("属性值信息")]
    [DisplayMember(nameof(Key))]
    public class MrpAssignAttributeInfo : ViewModel
    {
        /// <summary>
        /// 键
        /// </summary>
        [Label("键")]
        public static readonly Property<string> KeyProperty = P<MrpAssignAttributeInfo>.Register(e => e.Key);
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 值
        /// </summary>
        [Label("值")]
        public static readonly Property<string> ValueProperty = P<MrpAssignAttributeInfo>.Register(e => e.Value);
        public string Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("类型")]
        public static readonly Property<string> TypeProperty = P<MrpAssignAttributeInfo>.Register(e => e.Type);
        /// <summary>
        /// Plain text rather than an enum, so any string is accepted as the type.
        /// </summary>
        public string Type
        {
            get { return GetProperty(TypeProperty); }
            set { SetProperty(TypeProperty, value); }
        }


    }
}
