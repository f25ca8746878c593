/*
 * Entity for a sub menu that belongs to an app menu. It holds a required code, which the
 * attributes limit to 80 characters with no duplicates, a required name, free-text operations and
 * a strong reference to the owning AppMenu. Every value goes through a registered static Property
 * field by way of GetProperty and SetProperty, never through a backing field. AppSubMenuConfig
 * maps it to the APP_MENU_SUB table.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.APPMenus
{
    /// <summary>
    /// RootEntity lets it be saved on its own, as SaveAppSubMenus does with a list of these.
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("APP 子菜单")]
   public class AppSubMenu:DataEntity
    {
        /// <summary>
        /// 编码
        /// </summary>
        [Label("编码")]
        [Required]
        [MaxLength(80)]    
        [NotDuplicate]    
        public static readonly Property<string> CodeProperty = P<AppSubMenu>.Register(e => e.Code);
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        [Label("名称")]
        [Required]
        [MaxLength(80)]        
        public static readonly Property<string> NameProperty = P<AppSubMenu>.Register(e => e.Name);
        public string Name
        
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 主菜单
        /// </summary>
        [Label("主菜单")]
        public static readonly IRefIdProperty AppMenuIdProperty = P<AppSubMenu>.RegisterRefId(e => e.AppMenuId, ReferenceType.Strong);
        /// <summary>
        /// Nullable: null means the sub menu has no owning AppMenu, and GetAppMenusByParentId
        /// filters on this value.
        /// </summary>
        public double? AppMenuId
        {
            get { return (double?)GetRefNullableId(AppMenuIdProperty); }
            set { SetRefNullableId(AppMenuIdProperty, value); }
        }
        /// <summary>
        /// Resolves the AppMenu whose Id is stored in AppMenuIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<AppMenu> AppMenuProperty = P<AppSubMenu>.RegisterRef(e => e.AppMenu, AppMenuIdProperty); 
        /// <summary>
        /// 主菜单
        /// </summary>
        public AppMenu AppMenu
        {
            get { return GetRefEntity(AppMenuProperty); }
            set { SetRefEntity(AppMenuProperty, value); }
        }

        /// <summary>
        /// 操作
        /// </summary>
        [Label("操作")]
        public static readonly Property<string> OperationsProperty = P<AppSubMenu>.Register(e => e.Operations);
        /// <summary>
        /// Plain text; its format is not checked here.
        /// </summary>
        public string Operations
        {
            get { return GetProperty(OperationsProperty); }
            set { SetProperty(OperationsProperty, value); }
        }
    }
}
