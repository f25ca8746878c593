/*
 * Defines the APP category root entity, which has a code, a name and a sort number. Its
 * configuration maps it to the APP_CATEGORY table. The file also adds a plain DTO that carries an
 * id, a name and a sort value. AppMenu refers to a category through its AppCategoryId.
 */
using Newtonsoft.Json;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Rbac.APPMenus
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("APP分类")]
    [DisplayMember("Name")]
    public class AppCategory : DataEntity
    {
        /// <summary>
        /// Code, Name and SortNo each carry Required and NotDuplicate, so no two categories may
        /// share any one of these values.
        /// </summary>
        [Required]
        [Label("编码")]
        [NotDuplicate]
        public static readonly Property<string> CodeProperty = P<AppCategory>.Register(e => e.Code);
        public string Code
        {
            get
            {
                return base.GetProperty(CodeProperty);
            }
            set
            {
                SetProperty(CodeProperty, value);
            }
        }

        [Required]
        [Label("名称")]
        [NotDuplicate]
        public static readonly Property<string> NameProperty = P<AppCategory>.Register(e => e.Name);
        public string Name
        {
            get
            {
                return base.GetProperty(NameProperty);
            }
            set
            {
                SetProperty(NameProperty, value);
            }
        }

        /// <summary>
        /// SortNo must be 0 or greater, and because of NotDuplicate only one category can hold any
        /// given number, including 0.
        /// </summary>
        [Required]
        [MinValue(0)]
        [NotDuplicate]
        [Label("序号")]
        public static readonly Property<int> SortNoProperty = P<AppCategory>.Register(e => e.SortNo);
        public int SortNo
        {
            get
            {
                return base.GetProperty(SortNoProperty);
            }
            set
            {
                SetProperty(SortNoProperty, value);
            }
        }
    }
    internal class AppCategoryConfig : EntityConfig<AppCategory>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties to columns of APP_CATEGORY;
            // EnablePhantoms and DisableInvOrg are then applied to the same Meta.
            this.Meta.MapTable("APP_CATEGORY").MapAllProperties();
            this.Meta.EnablePhantoms();
            this.Meta.DisableInvOrg();
        }
    }
    /// <summary>
    /// Id is a double, the same type AppMenu uses for AppCategoryId, and Sort carries the value the
    /// entity calls SortNo.
    /// </summary>
    public class AppCategoryDto
    {
        public double Id
        {
            get; set;
        }

        public string Name
        {
            get; set;
        }

        public int Sort
        {
            get; set;
        }
    }
}
