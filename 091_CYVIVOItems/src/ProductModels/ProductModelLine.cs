/*
 * Stores a product model's working hours, also called takt, on one production line resource,
 * mapped to the table PRODUCT_MODEL_LINE. ProductModelController.GetProductModelLine reads a row
 * by resource id and model id and returns null when there is none.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.Items.ProductModels
{
    /// <summary>
    /// 产品机型在产线上的工时（节拍）
    /// </summary>
    [RootEntity]
    [Label("产品机型产线工时")]
    [Serializable]
    public class ProductModelLine : DataEntity
    {
        [Label("产品机型")]
        public static readonly IRefIdProperty ProductModelIdProperty = P<ProductModelLine>.RegisterRefId(e => e.ProductModelId, ReferenceType.Normal);
        public double ProductModelId
        {
            get { return (double)GetRefId(ProductModelIdProperty); }
            set { SetRefId(ProductModelIdProperty, value); }
        }
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<ProductModelLine>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        public ProductModel ProductModel
        {
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value); }
        }

        /// <summary>
        /// The line is a WipResource, and this id is what GetProductModelLine compares against its
        /// resourceId argument.
        /// </summary>
        [Label("产线")]
        public static readonly IRefIdProperty ResourceIdProperty = P<ProductModelLine>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        public double ResourceId
        {
            get { return (double)GetRefId(ResourceIdProperty); }
            set { SetRefId(ResourceIdProperty, value); }
        }
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<ProductModelLine>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return GetRefEntity(ResourceProperty); }
            set { SetRefEntity(ResourceProperty, value); }
        }

        [Label("工时")]
        public static readonly Property<decimal?> WorkingHoursProperty = P<ProductModelLine>.Register(e => e.WorkingHours);
        /// <summary>
        /// Nullable, so a row can exist with no hours recorded. A caller of GetProductModelLine
        /// must handle both a null row and a null WorkingHours.
        /// </summary>
        public decimal? WorkingHours
        {
            get { return GetProperty(WorkingHoursProperty); }
            set { SetProperty(WorkingHoursProperty, value); }
        }
    }

    internal class ProductModelLineConfig : EntityConfig<ProductModelLine>
    {
        protected override void ConfigMeta()
        {
            // Uses the explicit table name PRODUCT_MODEL_LINE and maps every registered property
            // to a column.
            Meta.MapTable("PRODUCT_MODEL_LINE").MapAllProperties();
        }
    }
}
