/*
 * Holds a view-model reference to a product model together with a numeric SelId. The reference is
 * kept as a nullable id with a linked entity property.
 */
using CYVIVO.Core.Items;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Items.ProductModels
{
    [RootEntity]
    [Serializable]
    public class ProductModelViewModel : ViewModel
    {
        /// <summary>
        /// ProductModelId and ProductModel are registered on the same id property, so setting
        /// either one changes the other.
        /// </summary>
        [Label("产品机型")]
        public static readonly IRefIdProperty ProductModelIdProperty = P<ProductModelViewModel>.RegisterRefId(e => e.ProductModelId);
        public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<ProductModelViewModel>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
        public double? ProductModelId
        {
            get { return (double?)GetRefNullableId(ProductModelIdProperty); }
            set { SetRefNullableId(ProductModelIdProperty, value); }
        }
        public ProductModel ProductModel
        {
            get { return GetRefEntity(ProductModelProperty); }
            set { SetRefEntity(ProductModelProperty, value); }
        }

        #region 属性定义
        [Label("选择Id")]
        public static readonly Property<double> SelIdProperty = P<ProductModelViewModel>.Register(e => e.SelId);
        public double SelId {
            get { return GetProperty(SelIdProperty); }
            set { SetProperty(SelIdProperty, value); }
        }
        #endregion
    }
}
