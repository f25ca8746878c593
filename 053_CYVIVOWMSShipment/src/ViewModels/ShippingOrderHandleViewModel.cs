/*
 * Carries the options chosen when handling a shipping order. There are three flags, for ignoring
 * processing, forcing completion and shipping what is already picked, plus a string for the
 * purchase order allocation order.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using System;
namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 发货处理方式
    /// </summary>
    [Serializable]
    [Label("发货处理方式")]
    [RootEntity]
    public class ShippingOrderHandleViewModel : ViewModel
    {
        public ShippingOrderHandleViewModel()
        {
            // Makes ignoring processing the starting choice for every new instance; ForceComplete
            // and HasPicked are not set here.
            this.IgnoreProcessing = true;
        }

        /// <summary>
        ///忽略处理
        /// </summary>
        [Label("忽略处理")]
        public static readonly Property<bool> IgnoreProcessingProperty = P<ShippingOrderHandleViewModel>.Register(e => e.IgnoreProcessing);
        public bool IgnoreProcessing
        {
            get { return GetProperty(IgnoreProcessingProperty); }
            set { SetProperty(IgnoreProcessingProperty, value); }
        }

        /// <summary>
        ///强制完成
        /// </summary>
        [Label("强制完成")]
        public static readonly Property<bool> ForceCompleteProperty = P<ShippingOrderHandleViewModel>.Register(e => e.ForceComplete);
        /// <summary>
        /// The three flags are independent booleans, and this class does not stop more than one of
        /// them being true at once.
        /// </summary>
        public bool ForceComplete
        {
            get { return GetProperty(ForceCompleteProperty); }
            set { SetProperty(ForceCompleteProperty, value); }
        }

        /// <summary>
        ///已拣先发
        /// </summary>
        [Label("已拣先发")]
        public static readonly Property<bool> HasPickedProperty = P<ShippingOrderHandleViewModel>.Register(e => e.HasPicked);
        public bool HasPicked
        {
            get { return GetProperty(HasPickedProperty); }
            set { SetProperty(HasPickedProperty, value); }
        }

        /// <summary>
        ///采购订单分配顺序
        /// </summary>
        [Label("采购订单分配顺序")]
        public static readonly Property<string> EditorDisplayProperty = P<ShippingOrderHandleViewModel>.Register(e => e.EditorDisplay);
        /// <summary>
        /// The allocation order is stored as free text; nothing in this class parses or checks it.
        /// </summary>
        public string EditorDisplay
        {
            get { return GetProperty(EditorDisplayProperty); }
            set { SetProperty(EditorDisplayProperty, value); }
        }
    }
}
