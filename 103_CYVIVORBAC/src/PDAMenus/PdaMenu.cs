/*
 * Defines the PDA menu entity as framework-managed properties. Each CLR property reads and writes
 * through its static registered Property field rather than a backing field. A menu carries a name,
 * a URL path, raw picture bytes, a display name and a strong reference to a PdaMenuCategory. That
 * reference is held both as CategoryId and as the Category entity. PdaMenuController selects menus
 * by CategoryId, or by matching Url against a user's permitted module keys, and compresses Picture
 * before returning menus to mobile clients.
 */
using System;


using CYVIVO.Domain;
using CYVIVO.Common;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Events;
using System.ComponentModel;
using CYVIVO.Rbac;
using CYVIVO.ObjectModel;

namespace CYVIVO.Rbac.PDAMenus
{
    /// <summary>
    /// PDA菜单 实体
    /// </summary>
    [RootEntity]
    [Serializable]
    [DisplayMember("Name")]
    [Label("PDA菜单")]
    [CriteriaQuery]
    public class PdaMenu : DataEntity
    {
        #region "属性"

        /// <summary>
        /// 名称 属性
        /// </summary>
        [Label("名称")]
        [MaxLength(30)]
        public static readonly Property<string> NameProperty = P<PdaMenu>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 路径 属性
        /// </summary>
        [Label("路径")]
        [MaxLength(100)]
        public static readonly Property<string> UrlProperty = P<PdaMenu>.Register(e => e.Url);
        /// <summary>
        /// 路径
        /// </summary>
        public string Url
        {
            // GetUserPdaMenu returns a menu only when this value exactly equals a permitted
            // ModuleKey that contains ".apk", ignoring case for the ".apk" test.
            get { return GetProperty(UrlProperty); }
            set { SetProperty(UrlProperty, value); }
        }

        /// <summary>
        /// 图片 属性
        /// </summary>
        [Label("图片")]
        public static readonly Property<Byte[]> PictureProperty = P<PdaMenu>.Register(e => e.Picture);
        /// <summary>
        /// 图片
        /// </summary>
        public Byte[] Picture
        {
            // Holds uncompressed image bytes; PdaMenuConfig requires them to be non-empty on add
            // and update. GetUserPdaMenu overwrites this property in place, with GZip bytes or
            // with null, before returning the list.
            get { return GetProperty(PictureProperty); }
            set { SetProperty(PictureProperty, value); }
        }

        /// <summary>
        /// 显示名称 属性
        /// </summary>
        [Label("显示名称")]
        public static readonly Property<string> DisplayNameProperty = P<PdaMenu>.Register(e => e.DisplayName);
        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName
        {
            get { return GetProperty(DisplayNameProperty); }
            set { SetProperty(DisplayNameProperty, value); }
        }


        /// <summary>
        /// 分类  属性
        /// </summary>
        [Label("分类")]
        public static readonly IRefIdProperty CategoryIdProperty = P<PdaMenu>.RegisterRefId(e => e.CategoryId, ReferenceType.Strong);
        /// <summary>
        /// 分类ID
        /// </summary>
        public double CategoryId
        {
            // Reads through the nullable-id accessor and casts the result to double, so callers
            // always see a plain double.
            get { return (double)GetRefNullableId(CategoryIdProperty); }
            set { SetRefNullableId(CategoryIdProperty, value); }
        }
        /// <summary>
        /// Registered against CategoryIdProperty, so Category is the entity form of the id held in
        /// CategoryId.
        /// </summary>
        public static readonly RefEntityProperty<PdaMenuCategory> CategoryProperty = P<PdaMenu>.RegisterRef(e => e.Category, CategoryIdProperty);
        /// <summary>
        /// 分类
        /// </summary>
        public PdaMenuCategory Category
        {
            get { return GetRefEntity(CategoryProperty); }
            set { SetRefEntity(CategoryProperty, value); }
        }

        #endregion
    }
}
