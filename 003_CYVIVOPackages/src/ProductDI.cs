/*
 * Defines ProductDIViewModel, an entity that pairs an item (ProductId/Product) with a DI code and
 * is mapped onto a query instead of a table. The query starts from UdiItemPackageRuleDetail rows,
 * left joins each one to its UdiItemProduct and that to its UdiItem. It builds the DI code by
 * concatenating the detail's PackageCode with the UDI item's OrgCodeSeq.
 */
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packages.Controllers;
using System;
using System.Linq;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 产品DI码
    /// </summary>
    [RootEntity]
    [Serializable]
    [DisplayMember(nameof(DiCode))]
    [Label("产品DI码")]
    public class ProductDIViewModel : Entity<double>
    {
        [Label("物料")]
        public static readonly IRefIdProperty ProductIdProperty = P<ProductDIViewModel>.RegisterRefId(e => e.ProductId, ReferenceType.Normal);
        public double ProductId
        {
            get { return (double)GetRefId(ProductIdProperty); }
            set { SetRefId(ProductIdProperty, value); }
        }

        /// <summary>
        /// Resolved through ProductIdProperty, so Product loads the Item whose id is held in
        /// ProductId.
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<ProductDIViewModel>.RegisterRef(e => e.Product, ProductIdProperty);
        public Item Product
        {
            get { return GetRefEntity(ProductProperty); }
            set { SetRefEntity(ProductProperty, value); }
        }
        /// <summary>
        /// DI码 
        /// </summary>
        [Label("DI码")]
        public static readonly Property<string> DiCodeProperty = P<ProductDIViewModel>.Register(e => e.DiCode);
        public string DiCode
        {
            get { return GetProperty(DiCodeProperty); }
            set { SetProperty(DiCodeProperty, value); }
        }

    }

    internal class ProductDIViewModelConfig : EntityConfig<ProductDIViewModel>
    {
        protected override void ConfigMeta()
        {
            var meta = Meta.MapView(() =>
            {
                // Left joins keep a detail row even when no UdiItemProduct or UdiItem matches, and
                // the row Id comes from the detail; ProductId is taken from the joined
                // UdiItemProduct and the DI code is aliased as Di_Code.
                var lines = DB.Query<UdiItemPackageRuleDetail>()
                            .LeftJoin<UdiItemProduct>((a, b) => a.UdiItemProductId == b.Id)
                            .LeftJoin<UdiItemProduct, UdiItem>((c, d) => c.UdiItemId == d.Id)
                            .Select<UdiItemProduct, UdiItem>((d, i, u) => new
                            {
                                d.Id,
                                Product_Id = i.ProductId,
                                Di_Code = d.PackageCode + u.OrgCodeSeq
                            });
                return lines.ToQuery();
            });

            // Maps the entity's properties onto the columns produced by the query above.
            meta.MapAllProperties();
        }
    }

}
