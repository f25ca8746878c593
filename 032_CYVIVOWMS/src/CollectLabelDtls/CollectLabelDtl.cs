/*
 * Defines a collection-label detail record stored in the COLLECT_LABEL_DTL table, plus a
 * controller that pages through those records. Each record carries its own keys (MainId, SunId,
 * CollectType) and a reference to a PackingLabelEx. The package number, label number, item details
 * and purchase unit and quantity are read-only view properties followed through that reference
 * rather than stored columns. GetCollectLabelDtlListByType requests eager loading of the view
 * properties, so the rows it returns come back with these reference-derived columns already
 * filled.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.CollectLabelDtls.Enums;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.CollectLabelDtls
{
    /// <summary>
    /// Root entity for one collection-label detail row. Its settable state is MainId, SunId,
    /// CollectType and the PackingLabelEx reference; every other property reads through that
    /// reference.
    /// </summary>
    [Serializable]
    [RootEntity]
    public class CollectLabelDtl: DataEntity
    {
        [Label("主表ID")]
        public static readonly Property<double> MainIdProperty = P<CollectLabelDtl>.Register(e => e.MainId);
        /// <summary>
        /// Stored as a double. The controller matches it with exact equality, so callers must pass
        /// the same value that was saved.
        /// </summary>
        public double MainId
        {
            get { return GetProperty(MainIdProperty); }
            set { SetProperty(MainIdProperty, value); }
        }

        [Label("子表Id")]
        public static readonly Property<double> SunIdProperty = P<CollectLabelDtl>.Register(e => e.SunId);
        public double SunId
        {
            get { return GetProperty(SunIdProperty); }
            set { SetProperty(SunIdProperty, value); }
        }

        [Label("采集类型")]
        public static readonly Property<CollectType> CollectTypeProperty = P<CollectLabelDtl>.Register(e => e.CollectType);
        public CollectType CollectType
        {
            get { return GetProperty(CollectTypeProperty); }
            set { SetProperty(CollectTypeProperty, value); }
        }

        /// <summary>
        /// The id property and the entity property below are registered as a pair, with RegisterRef
        /// taking PackingLabelExIdProperty, so the stored id and the loaded PackingLabelEx stay
        /// linked. The id getter casts the untyped reference id to double.
        /// </summary>
        [Label("标签查询")]
        public static readonly IRefIdProperty PackingLabelExIdProperty = P<CollectLabelDtl>.RegisterRefId(e => e.PackingLabelExId);
        public double PackingLabelExId
        {
            get { return (double)GetRefId(PackingLabelExIdProperty); }
            set { SetRefId(PackingLabelExIdProperty, value); }
        }
        public static readonly RefEntityProperty<PackingLabelEx> PackingLabelExProperty = P<CollectLabelDtl>.RegisterRef(e => e.PackingLabelEx, PackingLabelExIdProperty);
        public PackingLabelEx PackingLabelEx
        {
            get { return GetRefEntity(PackingLabelExProperty); }
            set { SetRefEntity(PackingLabelExProperty, value); }
        }

        /// <summary>
        /// A view property resolved along PackingLabelEx.PackageNo. It has only a getter, so the
        /// value comes from the referenced label and cannot be set on this row. The view properties
        /// after it work the same way, some going one level deeper through PackingLabelEx.Item.
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<CollectLabelDtl>.RegisterView(e => e.PackageNo, p => p.PackingLabelEx.PackageNo);
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
        }

        [Label("标签条码")]
        public static readonly Property<string> PackingLabelNoProperty = P<CollectLabelDtl>.RegisterView(e => e.PackingLabelNo, p => p.PackingLabelEx.No);
        public string PackingLabelNo
        {
            get { return GetProperty(PackingLabelNoProperty); }
        }

        /// <summary>
        /// Follows two references, PackingLabelEx and then its Item, so it depends on both being
        /// present for a value.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<CollectLabelDtl>.RegisterView(e => e.ItemCode, p => p.PackingLabelEx.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<CollectLabelDtl>.RegisterView(e => e.ItemName, p => p.PackingLabelEx.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<CollectLabelDtl>.RegisterView(e => e.ItemSpecificationModel, p => p.PackingLabelEx.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        [Label("单位(采)")]
        public static readonly Property<string> PurchaseUnitProperty = P<CollectLabelDtl>.RegisterView(e => e.PurchaseUnit, p => p.PackingLabelEx.PurchaseUnit);
        public string PurchaseUnit
        {
            get { return GetProperty(PurchaseUnitProperty); }
        }

        /// <summary>
        /// Declared as string to match how it is registered, so consumers that need arithmetic have
        /// to parse it.
        /// </summary>
        [Label("数量(采) ")]
        public static readonly Property<string> PurchaseQtyProperty = P<CollectLabelDtl>.RegisterView(e => e.PurchaseQty, p => p.PackingLabelEx.PurchaseQty);
        public string PurchaseQty
        {
            get { return GetProperty(PurchaseQtyProperty); }
        }

     
    }

    internal class CollectLabelDtlConfig : EntityConfig<CollectLabelDtl>
    {
        /// <summary>
        /// Maps every registered property to COLLECT_LABEL_DTL and switches on the phantom and
        /// data-sync settings named below for this entity.
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("COLLECT_LABEL_DTL").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.DisableDataSync();
        }
    }

    public class CollectLabelDtlController : DomainController
    {
        /// <summary>
        /// 根据类型查询
        /// </summary>
        /// <param name="collectType"></param>
        /// <param name="mainId"></param>
        /// <returns></returns>
        public virtual EntityList<CollectLabelDtl> GetCollectLabelDtlListByType(CollectType collectType, double mainId, PagingInfo pagingInfo)
        {
            // Filters on both CollectType and MainId, then pages with pagingInfo.
            // LoadWithViewProperty asks for the view properties such as ItemCode and PackageNo to
            // be loaded with the page, so each returned row already carries its label and item
            // columns.
            return this.Query<CollectLabelDtl>().Where(m => m.CollectType == collectType && m.MainId == mainId).ToList(pagingInfo, new EagerLoadOptions().LoadWithViewProperty());
        }
    }
}
