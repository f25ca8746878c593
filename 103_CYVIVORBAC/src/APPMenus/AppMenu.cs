/*
 * Defines the App menu root entity. Each property is a static registered Property paired with an
 * instance accessor that reads and writes through GetProperty and SetProperty, so values live in
 * the entity's managed property store rather than in fields. The attributes on the static fields
 * carry the labels, required flags and defaults that the metadata layer reads. AppMenuConfig maps
 * the entity to APP_MENU and adds its validations. AppCategoryId and AppCategory are two views of
 * one reference, and AppDoc exposes the child AppAttachment entities.
 */
using Newtonsoft.Json;
using CYVIVO.Common.Attachments;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.ComponentModel;

namespace CYVIVO.Rbac.APPMenus
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("App菜单")]
    public class AppMenu : DataEntity
    {
        /// <summary>
        /// Label is required here and again in AppMenuConfig, and for a new menu the handler rule
        /// there also rejects a label that matches an existing menu name.
        /// </summary>
        [Label("菜单名")]
        [Required]
        public static readonly Property<string> LabelProperty = P<AppMenu>.Register(e => e.Label);
        public string Label
        {
            get
            {
                return base.GetProperty(LabelProperty);
            }
            set
            { SetProperty(LabelProperty, value); }
        }


        /// <summary>
        /// ModuleKey, Target, Name, Theme and the other untagged strings are optional; only Label,
        /// Code and Version carry Required.
        /// </summary>
        [Label("模块")]
        public static readonly Property<String> ModuleKeyProperty = P<AppMenu>.Register(e => e.ModuleKey);
        /// <summary>
        /// 模块
        /// </summary>
        public string ModuleKey
        {
            get { return GetProperty(ModuleKeyProperty); }
            set { SetProperty(ModuleKeyProperty, value); }
        }

        [Label("目标")]
        public static readonly Property<String> TargetProperty = P<AppMenu>.Register(e => e.Target);
        public string Target
        {
            get
            {
                return GetProperty(TargetProperty);
            }
            set { SetProperty(TargetProperty, value); }

        }

        /// <summary>
        /// Icon and Image hold raw bytes as properties of the menu itself, separate from the
        /// attachment entities kept in AppDoc.
        /// </summary>
        [Label("图标")]
        public static readonly Property<byte[]> IconProperty = P<AppMenu>.Register(e => e.Icon);
        public byte[] Icon
        {
            get
            {
                return GetProperty(IconProperty);
            }
            set { SetProperty(IconProperty, value); }
        }


        [Label("名称")]
        public static readonly Property<string> NameProperty = P<AppMenu>.Register(e => e.Name);
        public string Name
        {
            get
            {
                return GetProperty(NameProperty);
            }
            set { SetProperty(NameProperty, value); }
        }


        [Label("主题")]
        public static readonly Property<String> ThemeProperty = P<AppMenu>.Register(e => e.Theme);
        public string Theme
        {
            get
            {
                return GetProperty(ThemeProperty);
            }
            set { SetProperty(ThemeProperty, value); }
        }

        [Label("图片")]
        public static readonly Property<byte[]> ImageProperty = P<AppMenu>.Register(e => e.Image);
        public byte[] Image
        {
            get { return GetProperty(ImageProperty); }
            set { SetProperty(ImageProperty, value); }
        }

        /// <summary>
        /// Sort is nullable, so null stays distinct from the declared default of 0.
        /// </summary>
        [DefaultValue(0)]
        [Label("排序")]
        public static readonly Property<int?> SortProperty = P<AppMenu>.Register(e => e.Sort);
        public int? Sort
        {
            get
            {
                return base.GetProperty(SortProperty);
            }
            set
            {
                this.SetProperty(SortProperty, value);
            }
        }


        /// <summary>
        /// Besides Required here, AppMenuConfig adds RequiredRule and NotDuplicateRule for Code, so
        /// two menus cannot share a code.
        /// </summary>
        [Required]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<AppMenu>.Register(e => e.Code);
        public string Code
        {
            get
            {
                return GetProperty(CodeProperty);
            }
            set { SetProperty(CodeProperty, value); }
        }


        [DefaultValue("v1.0.0.0")]
        [Label("版本号")]
        [Required]
        public static readonly Property<string> VersionProperty = P<AppMenu>.Register(e => e.Version);
        public string Version
        {
            get
            {
                return GetProperty(VersionProperty);
            }
            set { SetProperty(VersionProperty, value); }
        }


        [Label("启动页面")]
        public static readonly Property<String> MainActivityProperty = P<AppMenu>.Register(e => e.MainActivity);
        public string MainActivity
        {
            get
            {
                return GetProperty(MainActivityProperty);
            }
            set { SetProperty(MainActivityProperty, value); }
        }


        [Label("默认")]
        public static readonly Property<bool> IsDefaultProperty = P<AppMenu>.Register(e => e.IsDefault);
        public bool IsDefault
        {
            get
            {
                return base.GetProperty(IsDefaultProperty);
            }
            set
            {
                base.SetProperty(IsDefaultProperty, value);
            }
        }

        /// <summary>
        /// AppHisId is a nullable int, unlike the double used for AppCategoryId, so a menu may
        /// leave it as null.
        /// </summary>
        [Label("包名")]
        public static readonly Property<int?> AppHisIdProperty = P<AppMenu>.Register(e => e.AppHisId);
        public int? AppHisId
        {
            get
            {
                return base.GetProperty(AppHisIdProperty);
            }
            set
            {
                this.SetProperty(AppHisIdProperty, value);
            }
        }
        /// <summary>
        /// This is the id half of the category reference; the getter casts what GetRefId returns to
        /// double, so it relies on a numeric id being stored.
        /// </summary>
        [Label("APP类别")]
        public static readonly IRefIdProperty AppCategoryIdProperty = P<AppMenu>.RegisterRefId(e => e.AppCategoryId);
        public double AppCategoryId
        {
            get
            {
                return (double)GetRefId(AppCategoryIdProperty);
            }
            set
            {
                SetRefId(AppCategoryIdProperty, value);
            }
        }

        /// <summary>
        /// RegisterRef binds AppCategory to AppCategoryIdProperty, so reading AppCategory resolves
        /// the entity from that id, and assigning it goes through SetRefEntity on the same
        /// reference.
        /// </summary>
        public static readonly RefEntityProperty<AppCategory> AppCategoryProperty = P<AppMenu>.RegisterRef(e => e.AppCategory, AppCategoryIdProperty);
        public AppCategory AppCategory
        {
            get
            {
                return GetRefEntity(AppCategoryProperty);
            }
            set
            {
                SetRefEntity(AppCategoryProperty, value);
            }
        }
        /// <summary>
        /// New menus are declared by default as HYBRID apps, and the PlatForm property below
        /// defaults to android.
        /// </summary>
        [DefaultValue(APPTypeEnum.HYBRID)]
        [Label("APP类型")]
        public static readonly Property<APPTypeEnum> AppTypeProperty = P<AppMenu>.Register(e => e.AppType);
        public APPTypeEnum AppType
        {
            get
            {
                return GetProperty(AppTypeProperty);
            }
            set { SetProperty(AppTypeProperty, value); }
        }


        [Label("平台类型")]
        [DefaultValue(AppPlatFormEnum.android)]
        public static readonly Property<AppPlatFormEnum> PlatFormProperty = P<AppMenu>.Register(e => e.PlatForm);
        public AppPlatFormEnum PlatForm
        {
            get
            {
                return GetProperty(PlatFormProperty);
            }
            set { SetProperty(PlatFormProperty, value); }
        }

        /// <summary>
        /// AppDesc and UpdateDesc, labeled as the app description and the update description, are
        /// optional strings with no rules declared.
        /// </summary>
        [Label("App描述")]
        public static readonly Property<String> AppDescProperty = P<AppMenu>.Register(e => e.AppDesc);
        public string AppDesc
        {
            get
            {
                return GetProperty(AppDescProperty);
            }
            set { SetProperty(AppDescProperty, value); }
        }


        [Label("更新描述")]
        public static readonly Property<String> UpdateDescProperty = P<AppMenu>.Register(e => e.UpdateDesc);
        public string UpdateDesc
        {
            get
            {
                return GetProperty(UpdateDescProperty);
            }
            set { SetProperty(UpdateDescProperty, value); }
        }

        /// <summary>
        /// The property has no setter, so attachments are changed through the EntityList returned
        /// by GetLazyList, whose items are the AppAttachment children declared with
        /// Attachment&lt;AppMenu&gt;.
        /// </summary>
        [Label("附件")]
        [JsonIgnore()]
        public static readonly ListProperty<EntityList<AppAttachment>> AppDocProperty = P<AppMenu>.RegisterList(e => e.AppDoc);
        public EntityList<AppAttachment> AppDoc
        {
            get { return GetLazyList(AppDocProperty); }
        }

        /// <summary>
        /// IsLeaf and IsUpLoad are plain flags with no validation or default declared.
        /// </summary>
        [Label("功能")]
        public static readonly Property<bool> IsLeafProperty = P<AppMenu>.Register(e => e.IsLeaf);
        public bool IsLeaf
        {
            get
            {
                return base.GetProperty(IsLeafProperty);
            }
            set
            {
                base.SetProperty(IsLeafProperty, value);
            }
        }
        [Label("IsUpLoad")]
        public static readonly Property<bool> IsUpLoadProperty = P<AppMenu>.Register(e => e.IsUpLoad);
        public bool IsUpLoad
        {
            get
            {
                return base.GetProperty(IsUpLoadProperty);
            }
            set
            {
                base.SetProperty(IsUpLoadProperty, value);
            }
        }
    }
}
