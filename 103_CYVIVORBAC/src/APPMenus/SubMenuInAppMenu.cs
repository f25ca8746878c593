/*
 * Link entity pairing one AppMenu with one AppSubMenu. Each side keeps a non-nullable double id,
 * registered as a Normal reference, next to a property that resolves the entity for that id. This
 * differs from AppSubMenu's own AppMenuId, which is nullable and Strong. SubMenuInAppMenurConfig
 * maps the link rows to APP_SUBMENU_IN_APPMENU.
 */
using System;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.APPMenus
{
    /// <summary>
    /// App菜单下的子菜单
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("子菜单与菜单关系")]
    public class SubMenuInAppMenu : DataEntity
    {
        /// <summary>
        /// App菜单Id
        /// </summary>
        [Label("APP菜单")]
        public static readonly IRefIdProperty AppMenuIdProperty = P<SubMenuInAppMenu>.RegisterRefId(e => e.AppMenuId, ReferenceType.Normal);
        /// <summary>
        /// Casts the stored reference id to double.
        /// </summary>
        public double AppMenuId
        {
            get { return (double)GetRefId(AppMenuIdProperty); }
            set { SetRefId(AppMenuIdProperty, value); }
        }

        /// <summary>
        /// Resolves the AppMenu whose Id is stored in AppMenuIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<AppMenu> AppMenuProperty = P<SubMenuInAppMenu>.RegisterRef(e => e.AppMenu, AppMenuIdProperty); 
        /// <summary>
        /// 父级菜单对象
        /// </summary>
        public AppMenu AppMenu
        {
            get { return GetRefEntity(AppMenuProperty); }
            set { SetRefEntity(AppMenuProperty, value); }
        }

        /// <summary>
        /// 子菜单Id
        /// </summary>
        [Label("APP 子菜单")]
        public static readonly IRefIdProperty SubMenuIdProperty = P<SubMenuInAppMenu>.RegisterRefId(e => e.SubMenuId, ReferenceType.Normal);
        /// <summary>
        /// Id of the linked AppSubMenu, cast the same way as AppMenuId.
        /// </summary>
        public double  SubMenuId
        {
            get { return (double )GetRefId(SubMenuIdProperty); }
            set { SetRefId(SubMenuIdProperty, value); }
        }


        /// <summary>
        /// Resolves the AppSubMenu whose Id is stored in SubMenuIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<AppSubMenu> SubMenuProperty = P<SubMenuInAppMenu>.RegisterRef(e => e.SubMenu, SubMenuIdProperty); 
        /// <summary>
        /// 子菜单对象
        /// </summary>
        public AppSubMenu SubMenu
        {
            get { return GetRefEntity(SubMenuProperty); }
            set { SetRefEntity(SubMenuProperty, value); }
        }  
    }
}
