/*
 * Adds two values to the shared print-label base class: a receipt detail id and a free-text type
 * string. Each value is stored under its own registered static property key, which the instance
 * accessors pass to GetProperty and SetProperty.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;


namespace CYVIVO.WMS.Receipt.ViewModels
{
    [Serializable]
    [RootEntity]
    [Label("ASN明细根据包装规则进行打印标签操作")]
    public class PrintLabelViewModel : CYVIVO.WMS.Common.PrintLabelViewModelBase
    {
        #region prop
        
        /// <summary>
        /// The detail id is a plain double value, not a reference pair, so no entity is linked or
        /// loaded through it.
        /// </summary>
        [Label("收货单明细Id")]
        public static readonly Property<double> AsnDetailIdProperty = P<PrintLabelViewModel>.Register(e => e.AsnDetailId);
        public double AsnDetailId
        {
            get { return GetProperty(AsnDetailIdProperty); }
            set { SetProperty(AsnDetailIdProperty, value); }
        }
        [Label("类型")]
        public static readonly Property<string> ModelTypeProperty = P<PrintLabelViewModel>.Register(e => e.ModelType);
        public string ModelType
        {
            get { return GetProperty(ModelTypeProperty); }
            set { SetProperty(ModelTypeProperty, value);  }
        }
        #endregion


        #region extend
        #endregion
    }
}
