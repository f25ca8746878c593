/*
 * Abstract entity describing one configuration for listing and editing. Name and Description come
 * from stored properties when set, and otherwise from ConfigInstance. DefaultValue, TypeName and
 * DisplayValue are read-only properties computed on demand. A null ConfigInstance makes Name,
 * Description and TypeName null and DefaultValue "NIL". ConfigValue holds the current value, Value
 * holds a separate string, and CategoryType is a plain field mirrored into the registered
 * CategoryTypeName.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Security;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
namespace CYVIVO.Common.Configs
{
    #region Model
    /// <summary>
    /// The display member is Name, which itself falls back to the config instance's name.
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember("Name")]
    public abstract class ConfigViewModel : StringEntity, IConfigValue, IAllowAnonymous
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        protected ConfigViewModel()
        {
        }

        #region 属性定义
        /// <summary>
        /// 配置分类
        /// </summary>
        [Label("分类类型名称")]
        public static readonly Property<string> CategoryTypeNameProperty = P<ConfigViewModel>.Register<string>(e => e.CategoryTypeName);


        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [MaxLength(128)]
        public static readonly Property<string> NameProperty = P<ConfigViewModel>.Register<string>(e => e.Name);

        /// <summary>
        /// 说明
        /// </summary>
        [Label("说明")]
        [MaxLength(256)]
        public static readonly Property<string> DescriptionProperty = P<ConfigViewModel>.Register<string>(e => e.Description);


        /// <summary>
        /// 默认值
        /// </summary>
        [Label("默认值")]
        [MaxLength(256)]
        public static readonly Property<string> DefaultValueProperty = P<ConfigViewModel>.RegisterReadOnly(e => e.DefaultValue, e => e.GetDefaultValue());

        /// <summary>
        /// 配置类型
        /// </summary>
        [Label("类名")]
        [MaxLength(128)]
        public static readonly Property<string> TypeNameProperty = P<ConfigViewModel>.RegisterReadOnly(e => e.TypeName, e => e.GetTypeName());

        /// <summary>
        /// 配置值
        /// </summary>
        [Label("配置值")]
        public static readonly Property<ConfigValue> ConfigValueProperty = P<ConfigViewModel>.Register<ConfigValue>(e => e.ConfigValue);

        /// <summary>
        /// 显示值
        /// </summary>
        [Label("显示值")]
        public static readonly Property<string> DisplayValueProperty = P<ConfigViewModel>.RegisterReadOnly(e => e.DisplayValue, e => e.GetDisplayValue(), ConfigValueProperty);

        /// <summary>
        /// 值
        /// </summary>
        [Label("配置值")]
        public static readonly Property<string> ValueProperty = P<ConfigViewModel>.Register<string>(e => e.Value);
        #endregion 属性定义


        #region 公开属性
        /// <summary>
        /// 配置分类
        /// </summary>
        public System.Type CategoryType
        {
            get
            {
                return categoryType;
            }
            set
            {
                // Setting the type also writes its qualified name. The reverse does not happen, so
                // setting CategoryTypeName alone leaves CategoryType as it was.
                categoryType = value;
                CategoryTypeName = value?.GetQualifiedName();
            }
        }

        /// <summary>
        /// 配置分类名称
        /// </summary>
        public string CategoryTypeName
        {
            // Kept in step with CategoryType only through CategoryType's setter.
            get { return GetProperty(CategoryTypeNameProperty); }
            set { SetProperty(CategoryTypeNameProperty, value); }
        }
        /// <summary>
        /// 配置类型
        /// </summary>
        public Type ValueType { get; set; }

        /// <summary>
        /// 配置实例
        /// </summary>
        protected abstract IConfig ConfigInstance { get; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            // A stored name wins, and a null one falls back to the config instance's name. The
            // setter is internal, so only this assembly can store one.
            get { return GetProperty(NameProperty) ?? GetName(); }
            internal set { SetProperty(NameProperty, value); }
        }

        private string GetName()
        {
            if (ConfigInstance == null)
            {
                return null;
            }

            return ConfigInstance.Name;
        }


        /// <summary>
        /// 说明
        /// </summary>
        public string Description
        {
            // Same fallback as Name, using the config instance's description.
            get { return GetProperty(DescriptionProperty) ?? GetDescription(); }
            internal set { SetProperty(DescriptionProperty, value); }
        }

        private string GetDescription()
        {
            if (ConfigInstance == null)
            {
                return null;
            }
            return ConfigInstance.Description;
        }

        /// <summary>
        /// 默认配置
        /// </summary>
        public string DefaultValue
        {
            // Computed by GetDefaultValue from ConfigInstance.DefaultValue on read; there is no
            // setter.
            get { return GetProperty(DefaultValueProperty); }
        }
        private string GetDefaultValue()
        {
            // "NIL" is returned when there is no instance, no default value, or the default
            // renders as null, empty or whitespace. Otherwise the rendered default is returned,
            // for example "A:1".
            string msg = "NIL";
            if (ConfigInstance == null || ConfigInstance.DefaultValue == null)
            {
                return msg;
            }

            msg = ConfigInstance.DefaultValue.Display();
            if (msg.IsNullOrWhiteSpace()) { msg = "NIL"; }
            return msg;
        }
        /// <summary>
        /// 类型
        /// </summary>
        public string TypeName
        {
            get { return GetProperty(TypeNameProperty); }
        }
        private string GetTypeName()
        {
            if (ConfigInstance == null)
            {
                return null;
            }

            // Qualified name of the config instance's runtime type, not of this view model.
            return ConfigInstance.GetType().GetQualifiedName();
        }

        /// <summary>
        /// 配置值
        /// </summary>
        public ConfigValue ConfigValue
        {
            get { return GetProperty(ConfigValueProperty); }
            set { SetProperty(ConfigValueProperty, value); }
        }
        /// <summary>
        /// 显示值
        /// </summary>
        public string DisplayValue
        {
            get { return GetProperty(DisplayValueProperty); }
        }
        /// <summary>
        /// 值
        /// </summary>
        public string Value
        {
            // A string independent of ConfigValue; nothing in this class converts between the two.
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        #endregion 公开属性


        private string GetDisplayValue()
        {
            // Any category type other than DefaultCategory shows the fixed placeholder text
            // instead of a value. A null CategoryType or DefaultCategory shows ConfigValue
            // rendered through Display, or null when no value is set.
            if (CategoryType != null && CategoryType!=typeof(DefaultCategory))
            {
                return "[集合]";
            }
            return ConfigValue?.Display();
        }
        /// <summary>
        /// Plain field outside the managed property system; only CategoryTypeName is registered.
        /// </summary>
        private System.Type categoryType;
    }
    #endregion Model
}
