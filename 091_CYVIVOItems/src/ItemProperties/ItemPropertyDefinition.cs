/*
 * Defines an extended item property, such as one named attribute that items can carry. It has a
 * required code and name and an optional group and remark. ItemPropertyValue rows refer to it by
 * id, and ItemPropertyValuePool copies its code, name and group onto property info lists. The
 * config maps it to ITEM_PROPERTY_DEFINITION.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 实体类--物料扩展属性定义
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("物料扩展属性定义")]
    [DisplayMember(nameof(Name))]
    [Serializable]
    public class ItemPropertyDefinition : DataEntity
    {
        /// <summary>
        ///  编码 Property
        /// </summary>
        [Label("编码")]
        [Required]
        public static readonly Property<String> CodeProperty = P<ItemPropertyDefinition>.Register(e => e.Code);
        /// <summary>
        /// 编码
        /// </summary>
        public String Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        ///  名称 Property
        /// </summary>
        [Label("名称")]
        [Required]
        public static readonly Property<String> NameProperty = P<ItemPropertyDefinition>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public String Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        ///  属性组 Property
        /// </summary>
        [Label("属性组")]
        public static readonly Property<String> PropertyGroupProperty = P<ItemPropertyDefinition>.Register(e => e.PropertyGroup);
        /// <summary>
        /// 属性组
        /// </summary>
        public String PropertyGroup
        {
            // PropertyGroup is not Required and may be null.
            // ItemPropertyValuePool.SetPropertyGroup turns a null group into an empty string when
            // copying it.
            get { return GetProperty(PropertyGroupProperty); }
            set { SetProperty(PropertyGroupProperty, value); }
        }

        /// <summary>
        ///  备注 Property
        /// </summary>
        [Label("备注")]
        public static readonly Property<String> RemarkProperty = P<ItemPropertyDefinition>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public String Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }
    }

    /// <summary>
    /// 物料扩展属性定义配置
    /// </summary>
    internal class ItemPropertyDefinitionConfig : EntityConfig<ItemPropertyDefinition>
    {
        protected override void ConfigMeta()
        {
            // Definitions get their own table, apart from the values that reference them.
            Meta.MapTable("ITEM_PROPERTY_DEFINITION").MapAllProperties();
            Meta.EnablePhantoms();
        }
    }
}
