/*
 * Describes one detail row of a manuscript file: the owning file through a Parent reference, an
 * optional item, an optional manuscript type and a storage path. ManuscriptfileController filters
 * files by item by querying these rows for an ItemId and collecting their ManuscriptfileId values,
 * so the item set on the detail drives that search. ManuscriptfileDetailConfig maps the class to
 * table MANUSCRIPT_FILE_DETAIL and enables phantoms for it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Manuscriptfiles
{
    /// <summary>
    /// 稿件文件明细：稿件所用于的物料与标签类型
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("稿件文件明细")]
    public class ManuscriptfileDetail : DataEntity
    {
        #region Manuscriptfile
        /// <summary>
        /// The Parent reference makes this detail part of its Manuscriptfile's aggregate; the
        /// getter casts the ref id to double.
        /// </summary>
        [Label("稿件文件")]
        public static readonly IRefIdProperty ManuscriptfileIdProperty = P<ManuscriptfileDetail>.RegisterRefId<double>(e => e.ManuscriptfileId, ReferenceType.Parent);
        /// <summary>
        /// 稿件文件Id
        /// </summary>
        public double ManuscriptfileId
        {
            get { return (double)GetRefId(ManuscriptfileIdProperty); }
            set { SetRefId(ManuscriptfileIdProperty, value); }
        }
        public static readonly RefEntityProperty<Manuscriptfile> ManuscriptfileProperty = P<ManuscriptfileDetail>.RegisterRef<Manuscriptfile>(e => e.Manuscriptfile, ManuscriptfileIdProperty);
        /// <summary>
        /// 稿件文件
        /// </summary>
        public Manuscriptfile Manuscriptfile
        {
            get { return GetRefEntity(ManuscriptfileProperty); }
            set { SetRefEntity(ManuscriptfileProperty, value); }
        }
        #endregion

        #region Item
        /// <summary>
        /// The item id is nullable and goes through the nullable ref accessors; a detail with no
        /// item is never returned by the controller's item filter, because a null id never equals a
        /// given value.
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ManuscriptfileDetail>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// 物料Id
        /// </summary>
        public double? ItemId
        {
            get { return (double?)GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<Item> ItemProperty = P<ManuscriptfileDetail>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        #endregion

        #region ManuscriptType
        /// <summary>
        /// Nullable, so a detail may carry no type.
        /// </summary>
        [Label("稿件类型")]
        public static readonly Property<ManuscriptType?> ManuscriptTypeProperty = P<ManuscriptfileDetail>.Register<ManuscriptType?>(e => e.ManuscriptType);
        /// <summary>
        /// 稿件类型（底座标签、彩盒标签、合格证）
        /// </summary>
        public ManuscriptType? ManuscriptType
        {
            get { return GetProperty(ManuscriptTypeProperty); }
            set { SetProperty(ManuscriptTypeProperty, value); }
        }
        #endregion

        #region StorageAdress
        /// <summary>
        /// Kept as a plain string; nothing in this class checks the path.
        /// </summary>
        [Label("存储路径")]
        public static readonly Property<string> StorageAdressProperty = P<ManuscriptfileDetail>.Register<string>(e => e.StorageAdress);
        /// <summary>
        /// 稿件文件下载后的存储路径（目录/文件名）
        /// </summary>
        public string StorageAdress
        {
            get { return GetProperty(StorageAdressProperty); }
            set { SetProperty(StorageAdressProperty, value); }
        }
        #endregion
    }

    /// <summary>
    /// ManuscriptfileDetailConfig
    /// </summary>
    internal class ManuscriptfileDetailConfig : EntityConfig<ManuscriptfileDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable(@"MANUSCRIPT_FILE_DETAIL").MapAllProperties();
            // Phantom support is switched on for this entity through its meta configuration.
            Meta.EnablePhantoms();
        }
    }
}
