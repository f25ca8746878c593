/*
 * Print view models for shipping orders. Both start with a print count of 1 and the printer name
 * from the application settings. The order variant also adds a print template reference, a bill
 * flag and an optional order type, each stored through a registered domain property.
 */
using System;
using CYVIVO;
using CYVIVO.Domain;

namespace CYVIVO.WMS.Shipment.ViewModels
{
	#region ShippingOrderPrintViewModel
	[CYVIVO.RootEntity]
	[CYVIVO.ObjectModel.Label("发运单打印")]
	[Serializable]
	public class ShippingOrderPrintViewModel : CYVIVO.WMS.Common.ViewModels.BillPrintViewModel
	{
		/// <summary>
		/// 初始化 
		/// </summary>
		public ShippingOrderPrintViewModel()
		{
            // Setting these in the constructor means a new print request prints one copy on the
            // configured printer unless the caller changes them.
            this.PrintCount = 1;
            this.Printer = CYVIVO.Common.Properties.Settings.Default.PrinterName;
		}
		#region 属性
        /// <summary>
        /// 条码模板Id
        /// </summary>
        [CYVIVO.ObjectModel.Label("条码模板")]
		public static readonly Domain.IRefIdProperty LabelTemplateIdProperty = P<ShippingOrderPrintViewModel>.RegisterRefId(e => e.LabelTemplateId);
		/// <summary>
		/// 条码模板Id
		/// </summary>
		public double? LabelTemplateId 
		{ 
			// LabelTemplateId is nullable, so null means no template has been chosen.
			// LabelTemplateProperty is registered against this id property, so the template entity
			// is reached through the id stored here.
			get { return GetRefNullableId<double>(LabelTemplateIdProperty);}
			set { SetRefNullableId(LabelTemplateIdProperty, value);}
		}
        /// <summary>
        /// 条码模板
        /// </summary>
        public static readonly Domain.RefEntityProperty<CYVIVO.Common.Prints.PrintTemplate> LabelTemplateProperty = P<ShippingOrderPrintViewModel>.RegisterRef(e => e.LabelTemplate, LabelTemplateIdProperty);
		/// <summary>
		/// 条码模板
		/// </summary>
		public CYVIVO.Common.Prints.PrintTemplate LabelTemplate 
		{ 
			// Returns the PrintTemplate for LabelTemplateId through the framework's reference
			// lookup.
			get{return GetRefEntity<CYVIVO.Common.Prints.PrintTemplate>(LabelTemplateProperty);} 
			set{ SetRefEntity(LabelTemplateProperty, value); } 
		}

        /// <summary>
        /// IsBill is registered like the other properties but carries no Label attribute.
        /// </summary>
        public static readonly Domain.Property<bool> IsBillProperty = P<ShippingOrderPrintViewModel>.Register(e => e.IsBill);
        /// <summary>
        /// 是否单据
        /// </summary> 
        public bool IsBill
        {
            get { return GetProperty(IsBillProperty); }
            set { SetProperty(IsBillProperty, value); }
        }

        /// <summary>
        /// 订单类型
        /// </summary>
        [CYVIVO.ObjectModel.Label("订单类型")]
        public static readonly Domain.Property<CYVIVO.Core.Enums.OrderType?> OrderTypeProperty = P<ShippingOrderPrintViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// 订单类型
        /// </summary>
        public CYVIVO.Core.Enums.OrderType? OrderType
        {
            // OrderType is nullable, so a print request may leave the order type unspecified.
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
		#endregion

	}
	#endregion
	#region ShippingOrderSnPrintViewModel
	/// <summary>
	/// 发运单序列号打印
	/// </summary>
	[CYVIVO.RootEntity]
	[CYVIVO.ObjectModel.Label("发运单序列号打印")]
	[Serializable]
	public class ShippingOrderSnPrintViewModel : CYVIVO.WMS.Common.ViewModels.BillPrintViewModel
	{
		/// <summary>
		/// 初始化 
		/// </summary>
		public ShippingOrderSnPrintViewModel()
		{
            // These are the same defaults as in ShippingOrderPrintViewModel: one copy on the
            // configured printer. This class adds no properties of its own.
            this.PrintCount = 1;
            this.Printer = CYVIVO.Common.Properties.Settings.Default.PrinterName;
        }
	}
	#endregion
}
