/*
 * A view-model entity that holds one attribute entry: a key, a value, an InterfaceType enum value
 * and a separate free-text Type string. Each property is registered once as a static managed
 * property, and its accessors read and write through the framework's GetProperty/SetProperty
 * instead of a private field. The framework therefore holds every value here.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.KittingProjects
{
    /// <summary>
    /// 属性值信息
    /// </summary>
    [RootEntity, Serializable()]
    [DisplayMember("Key")]
    [Label("属性值信息")]
    public class KittingAttributeInfo : ViewModel
    {
        #region 属性
        /// <summary>
        /// 属性Key
        /// </summary>
        [Label("键")]
        public static readonly Property<string> KeyProperty = P<KittingAttributeInfo>.Register(e => e.Key);
        /// <summary>
        /// 属性Key
        /// </summary>
        public string Key
        {
            // The value lives in the framework's property store under KeyProperty, so anything
            // that reads KeyProperty directly sees the same value as this accessor.
            get { return GetProperty(KeyProperty); }
            set { this.SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 属性Value
        /// </summary>
        [Label("值")]
        public static readonly Property<string> ValueProperty = P<KittingAttributeInfo>.Register(e => e.Value);
        /// <summary>
        /// 属性Value
        /// </summary>
        public string Value
        {
            // Value is stored independently of Key, and nothing here checks that the two are
            // consistent.
            get { return GetProperty(ValueProperty); }
            set { this.SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 属性InterfaceType
        /// </summary>
        [Label("类型")]
        public static readonly Property<AlgorithmTemplates.Interfaces.InterfaceType> InterfaceTypeProperty = P<KittingAttributeInfo>.Register(e => e.InterfaceType);
        /// <summary>
        /// 属性InterfaceType
        /// </summary>
        public AlgorithmTemplates.Interfaces.InterfaceType InterfaceType
        {
            // InterfaceType and the string Type are stored as separate properties. Setting one
            // never updates the other, so callers that need both must set both.
            get { return GetProperty(InterfaceTypeProperty); }
            set { this.SetProperty(InterfaceTypeProperty, value); }
        }

        /// <summary>
        /// 属性Type
        /// </summary>
        [Label("类型")]
        public static readonly Property<string> TypeProperty = P<KittingAttributeInfo>.Register(e => e.Type);
        /// <summary>
        /// 属性Type
        /// </summary>
        public string Type
        {
            // Type is plain text with no mapping to the InterfaceType enum.
            get { return GetProperty(TypeProperty); }
            set { this.SetProperty(TypeProperty, value); }
        }


        #endregion
    }
}
