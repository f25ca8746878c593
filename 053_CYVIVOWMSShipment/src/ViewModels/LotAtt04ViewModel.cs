/*
 * A view model with a single string property, LotAtt04, offered as a product-batch choice. The
 * property is registered through P<LotAtt04ViewModel>.Register, and its getter and setter go
 * through GetProperty and SetProperty with that registration.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 产品批次（批属性04）选择项
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("产品批次")]
    public class LotAtt04ViewModel : ViewModel
    {
        /// <summary>
        /// 产品批次
        /// </summary>
        [Label("产品批次")]
        public static readonly Property<string> LotAtt04Property = P<LotAtt04ViewModel>.Register<string>(e => e.LotAtt04);
        /// <summary>
        /// 产品批次
        /// </summary>
        public string LotAtt04
        {
            get { return GetProperty(LotAtt04Property); }
            set { SetProperty(LotAtt04Property, value); }
        }
    }
}
