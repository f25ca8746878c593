/*
 * Represents one category-specific entry of a configuration: a string category key plus a
 * ConfigValue, from which two read-only properties are computed. Category turns the key into
 * something displayable using the CategoryType of the owning ConfigViewModel. An entity type
 * yields the loaded entity's display property or the entity itself, and an enum type yields the
 * parsed member. Anything else, or a missing owner, yields the key unchanged. DisplayValue is
 * Value rendered through ConfigValue.Display.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Security;
using CYVIVO.Domain;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Configs
{
    #region Model


    [Serializable]
    [RootEntity]
    public abstract class ConfigDetailViewModel : Entity<object>, IAllowAnonymous
    {
        #region 属性定义
        /// <summary>
        /// 类别键
        /// </summary>
        public static readonly Property<string> CategoryKeyProperty = P<ConfigDetailViewModel>.Register<string>(e => e.CategoryKey);

        /// <summary>
        /// [分类]分类
        /// </summary>
        public static readonly Property<object> CategoryProperty = P<ConfigDetailViewModel>.RegisterReadOnly(e => e.Category, e => e.GetCategory()
            , CategoryKeyProperty);

        /// <summary>
        /// 值
        /// </summary>
        public static readonly Property<ConfigValue> ValueProperty = P<ConfigDetailViewModel>.Register<ConfigValue>(e => e.Value);

        /// <summary>
        /// 显示值
        /// </summary>
        public static readonly Property<string> DisplayValueProperty = P<ConfigDetailViewModel>.RegisterReadOnly(e => e.DisplayValue, e => e.GetDisplayValue()
            , ValueProperty);
        #endregion 属性定义


        #region 公开属性
        /// <summary>
        /// Owner whose CategoryType decides how GetCategory reads CategoryKey; a null owner or a
        /// null CategoryType makes Category equal the raw key.
        /// </summary>
        public abstract ConfigViewModel ConfigViewModel { get; }
        /// <summary>
        /// 类别键
        /// </summary>
        public string CategoryKey
        {
            get { return GetProperty(CategoryKeyProperty); }
            set { SetProperty(CategoryKeyProperty, value); }
        }

        /// <summary>
        /// [分类]分类
        /// </summary>
        public object Category
        {
            get { return GetProperty(CategoryProperty); }
        }
        /// <summary>
        /// Cache of the last category entity loaded, reused while its id as a string equals
        /// CategoryKey. For example, cached id 5 with key "5" skips the repository lookup, while
        /// key "6" reloads.
        /// </summary>
        private Entity entityCategory;
        private object GetCategory()
        {
            if (ConfigViewModel == null || ConfigViewModel.CategoryType == null)
            {
                return CategoryKey;
            }
            if (ConfigViewModel.CategoryType.IsSubclassOf(typeof(Entity)))
            {
                if (entityCategory == null || entityCategory.GetId()?.ToString() != CategoryKey)
                {
                    entityCategory = RepositoryFactory.Find(ConfigViewModel.CategoryType).GetById(CategoryKey);
                }
                if (entityCategory != null)
                {
                    var prop = CommonModel.Entities.Find(ConfigViewModel.CategoryType)?.DisplayProperty;
                    if (prop != null)
                    {
                        return entityCategory.GetProperty(prop);
                    }
                    return entityCategory;
                }
                
                // No entity has that id, so the key itself is shown.
                return CategoryKey;
            }
            else if (ConfigViewModel.CategoryType.IsEnum)
            {
                // Enum.Parse accepts a member name or a numeric string, and throws when
                // CategoryKey is null or names no member.
                return Enum.Parse(ConfigViewModel.CategoryType, CategoryKey);
            }
            return CategoryKey;
        }

        /// <summary>
        /// 值
        /// </summary>
        public ConfigValue Value
        {
            get { return GetProperty(ValueProperty); }
            set { SetProperty(ValueProperty, value); }
        }

        /// <summary>
        /// 显示值
        /// </summary>
        public string DisplayValue
        {
            get { return GetProperty(DisplayValueProperty); }
        }

        private string GetDisplayValue()
        {
            // Null when no value is set.
            return Value?.Display();
        }
        #endregion 公开属性


    }
    #endregion Model



}
