/*
 * Defines the PDA menu category entity, which has two images: a selected one and an unselected
 * one. They are edited as the separate ActPicture and InactPicture properties but stored as one
 * combined byte array in Pictures. PdaMenuCategoryConfig maps every property except those two, so
 * only Pictures reaches the table. PdaMenuCategoryOnSubmitting combines the pair into Pictures on
 * insert and update. PdaMenuCategoryController splits Pictures back into the pair when reading.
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
    /// PDA菜单分类 实体
    /// </summary>
    [RootEntity]
    [Serializable]
    [DisplayMember("Name")]
    [Label("PDA菜单分类")]
    [CriteriaQuery]
    public class PdaMenuCategory : DataEntity
    {
        #region "属性"

        /// <summary>
        /// 名称 属性
        /// </summary>
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<PdaMenuCategory>.Register(e => e.Name);
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// 图片（内部使用） 属性
        /// </summary>
        [Label("图片")]
        public static readonly Property<Byte[]> PicturesProperty = P<PdaMenuCategory>.Register(e => e.Pictures);
        /// <summary>
        /// 图片（内部使用）
        /// </summary>
        public Byte[] Pictures
        {
            // The only persisted image data. It is null when either picture was missing at save
            // time, and the controller sets it to null after splitting so that responses carry
            // only the two split images.
            get { return GetProperty(PicturesProperty); }
            set { SetProperty(PicturesProperty, value); }
        }

        /// <summary>
        /// 图片（选中状态） 属性
        /// </summary>
        [Label("图片（选中状态)")]
        public static readonly Property<Byte[]> ActPictureProperty = P<PdaMenuCategory>.Register(e => e.ActPicture);
        /// <summary>
        /// 图片（选中状态）
        /// </summary>
        public Byte[] ActPicture
        {
            // Not mapped to a column. It is filled from element 0 of the split Pictures, and
            // CategoryPictureRequiredRule requires it to be non-empty on add and update.
            get { return GetProperty(ActPictureProperty); }
            set { SetProperty(ActPictureProperty, value); }
        }

        /// <summary>
        /// 图片（非选中状态） 属性
        /// </summary>
        [Label("图片（非选中状态）")]
        public static readonly Property<Byte[]> InactPictureProperty = P<PdaMenuCategory>.Register(e => e.InactPicture);
        /// <summary>
        /// 图片（非选中状态）
        /// </summary>
        public Byte[] InactPicture
        {
            // Not mapped to a column. It is filled from element 1 of the split Pictures and is
            // subject to the same non-empty rule as ActPicture.
            get { return GetProperty(InactPictureProperty); }
            set { SetProperty(InactPictureProperty, value); }
        }


        /// <summary>
        /// 描述 属性
        /// </summary>
        [Label("描述")]
        public static readonly Property<string> DescriptionProperty = P<PdaMenuCategory>.Register(e => e.Description);
        /// <summary>
        /// 描述
        /// </summary>
        public string Description
        {
            get { return GetProperty(DescriptionProperty); }
            set { SetProperty(DescriptionProperty, value); }
        }

        #endregion
    }
}
