/*
 * Extends the product BOM with two read-only view properties, the product's specification model
 * and its unit name, each registered once as a static property and read back through GetProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
namespace CYVIVO.Elec.Items.ProductBoms
{
    [Serializable]
    [Label("电子行业产品BOM")]
    [RootEntity]
    public class ElecProductBom : ProductBom
    {
        public const string MainMaterialCode = "MainMaterialCode";

        /// <summary>
        /// 产品规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ProductSpecificationModelProperty = P<ElecProductBom>.RegisterView(e => e.ProductSpecificationModel, p => p.Product.SpecificationModel);
        /// <summary>
        /// No setter: the value comes from the Product.SpecificationModel path given at
        /// registration.
        /// </summary>
        public string ProductSpecificationModel
        {
            get { return GetProperty(ProductSpecificationModelProperty); }
        }

        /// <summary>
        /// 产品单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ProductUnitNameProperty = P<ElecProductBom>.RegisterView(e => e.ProductUnitName, p => p.Product.Unit.Name);
        /// <summary>
        /// Follows the two-step Product.Unit.Name path, so it depends on the product's unit being
        /// loaded.
        /// </summary>
        public string ProductUnitName
        {
            get { return GetProperty(ProductUnitNameProperty); }
        }
    }
}
