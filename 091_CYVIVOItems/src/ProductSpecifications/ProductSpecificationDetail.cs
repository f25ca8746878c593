/*
 * Child row of a ProductSpecification that names one Specification and the quantity of it used per
 * product. It has no table name of its own and is normally read through
 * ProductSpecification.Details, which the specification controller eager-loads.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 产品规格明细：规格及其单位用量
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("产品规格明细")]
    public class ProductSpecificationDetail : DataEntity
    {
        /// <summary>
        /// ReferenceType.Parent ties this row to its owning ProductSpecification, unlike the Normal
        /// reference to Specification below.
        /// </summary>
        [Label("产品规格")]
        public static readonly IRefIdProperty ProductSpecificationIdProperty = P<ProductSpecificationDetail>.RegisterRefId(e => e.ProductSpecificationId, ReferenceType.Parent);
        public double ProductSpecificationId
        {
            get { return (double)GetRefId(ProductSpecificationIdProperty); }
            set { SetRefId(ProductSpecificationIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductSpecification> ProductSpecificationProperty = P<ProductSpecificationDetail>.RegisterRef(e => e.ProductSpecification, ProductSpecificationIdProperty);
        public ProductSpecification ProductSpecification
        {
            get { return GetRefEntity(ProductSpecificationProperty); }
            set { SetRefEntity(ProductSpecificationProperty, value); }
        }

        /// <summary>
        /// A Normal reference to a separate root entity, which can also be fetched on its own
        /// through ProductSpecificationController.GetSpecifications.
        /// </summary>
        [Label("规格")]
        public static readonly IRefIdProperty SpecificationIdProperty = P<ProductSpecificationDetail>.RegisterRefId(e => e.SpecificationId, ReferenceType.Normal);
        public double SpecificationId
        {
            get { return (double)GetRefId(SpecificationIdProperty); }
            set { SetRefId(SpecificationIdProperty, value); }
        }
        public static readonly RefEntityProperty<Specification> SpecificationProperty = P<ProductSpecificationDetail>.RegisterRef(e => e.Specification, SpecificationIdProperty);
        public Specification Specification
        {
            get { return GetRefEntity(SpecificationProperty); }
            set { SetRefEntity(SpecificationProperty, value); }
        }

        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ProductSpecificationDetail>.Register(e => e.Qty);
        /// <summary>
        /// Qty is a non-nullable decimal, so an unset quantity reads as 0 and not as null.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }

    internal class ProductSpecificationDetailConfig : EntityConfig<ProductSpecificationDetail>
    {
        protected override void ConfigMeta()
        {
            // Mapped to the default table, with every registered property, the parent id included,
            // stored as a column.
            Meta.MapTable().MapAllProperties();
        }
    }
}
