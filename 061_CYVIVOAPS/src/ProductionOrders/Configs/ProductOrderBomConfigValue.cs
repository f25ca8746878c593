/*
 * A configuration value with three boolean switches for production order BOMs: whether the BOM
 * carries process-segment information, whether process generation refers to the order BOM, and
 * whether process BOMs use the semi-finished-product BOM. Display turns all three into one
 * readable line.
 */
using System;
using CYVIVO.ManagedProperty;
using CYVIVO.Domain;


using CYVIVO.ObjectModel;
using CYVIVO.Common.Configs;

namespace CYVIVO.APS.ProductionOrders.Configs
{
    /// <summary>
    /// 生产订单BOM配置项
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("生产订单Bom配置项")]
    public class ProductOrderBomConfigValue : ConfigValue
    {	//BOM是否有工段信息
        /// <summary>
        /// Set to true when the BOM includes process-segment (工段) information.
        /// </summary>
        [Label("BOM是否有工段信息")]
        public static readonly Property<bool> IsHasTechInfoProperty = P<ProductOrderBomConfigValue>.Register(e => e.IsHasTechInfo);
        public bool IsHasTechInfo
        {
            get { return GetProperty(IsHasTechInfoProperty); }
            set { SetProperty(IsHasTechInfoProperty, value); }
        }

        //生成制程是否参考生产订单BOM
        [Label("生成制程是否参考生产订单BOM")]
        public static readonly Property<bool> IsRefPTBomProperty = P<ProductOrderBomConfigValue>.Register(e => e.IsRefPTBom);
        public bool IsRefPTBom
        {
            get { return GetProperty(IsRefPTBomProperty); }
            set { SetProperty(IsRefPTBomProperty, value); }
        }

        //Bom,制程来自半成品标识
        [Label("制程单BOM是否采用制程半成品BOM")]
        public static readonly Property<bool> IsRefSemiProductBomProperty = P<ProductOrderBomConfigValue>.Register(e => e.IsRefSemiProductBom);
        public bool IsRefSemiProductBom
        {
            get { return GetProperty(IsRefSemiProductBomProperty); }
            set { SetProperty(IsRefSemiProductBomProperty, value); }
        }


        /// <summary>
        /// Concatenating a bool gives "True" or "False", so the text reads like
        /// "BOM是否有工段信息:True,生成制程是否参考生产订单BOM:False,...".
        /// </summary>
        public override string Display()
        {
            return "BOM是否有工段信息:" + IsHasTechInfo + ",生成制程是否参考生产订单BOM:" + IsRefPTBom + ",制程单BOM是否采用制程半成品BOM:" + IsRefSemiProductBom;
        }
    }
}
