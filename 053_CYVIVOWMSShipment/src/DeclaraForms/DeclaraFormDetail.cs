/*
 * Describes one goods line of a customs declaration draft: item number, product code and name,
 * specification, quantity and unit, destination and origin, unit and total price with currency,
 * duty exemption, purpose, brand details and declaration elements. Each value sits behind a static
 * registered Property field and is read and written through GetProperty and SetProperty, so every
 * field needs a matching instance property named in its registration lambda. The row hangs under a
 * DeclaraForm through a parent ref id and a ref entity built on that id. TotalPrice is stored as
 * its own value, and nothing here computes it from Qty and Price.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment.DeclaraForms.Enums;


namespace CYVIVO.WMS.Shipment.DeclaraForms {
	/// <summary>
	/// 报关草单详情
	/// </summary>
	[ChildEntity]
    [Label("报关草单明细")] 
	[Serializable]
	public class DeclaraFormDetail : DataEntity {

		/// <summary>
		/// Sets the starting values of a newly constructed row: currency USD, no
		/// destination-country preference, and editable. IsEnjoyDiscount is set here even though
		/// its registration field also carries DefaultValue(0), so a new default has to be changed
		/// in both places to take effect on new rows.
		/// </summary>
		public DeclaraFormDetail() {
			CurrencySystem = CurrencySystem.USD;
			IsEnjoyDiscount = YesNo.No;
			// Nothing in this class sets IsReadonly back to true, so any code that locks a row
			// does it from outside the entity.
			IsReadonly = false;
		}

		/// <summary>
		/// Parent link id, registered with ReferenceType.Parent and typed double; both
		/// DeclaraFormId and the DeclaraForm navigation below are built on this one registration.
		/// </summary>
		[Label("报关单")]
		public static readonly IRefIdProperty DeclaraFormIdProperty = P<DeclaraFormDetail>.RegisterRefId<double>(e => e.DeclaraFormId, ReferenceType.Parent);

		/// <summary>
		/// The stored ref id is cast to double on read and is non-nullable, unlike the nullable
		/// NumberRuleId in the number-rule config.
		/// </summary>
		[Ignore]
		public double DeclaraFormId { get => (double)GetRefId(DeclaraFormIdProperty); set => SetRefId(DeclaraFormIdProperty, value); }

		/// <summary>
		/// The navigation to the owning form is registered against DeclaraFormIdProperty, so the
		/// entity and its id describe the same link.
		/// </summary>
		public readonly static RefEntityProperty<DeclaraForm> DeclaraFormProperty = P<DeclaraFormDetail>.RegisterRef(e => e.DeclaraForm, DeclaraFormIdProperty);

		[Ignore]
		public DeclaraForm DeclaraForm {
			get { return GetRefEntity(DeclaraFormProperty);}
			// Assigning a form goes through the ref entity registration that is paired with
			// DeclaraFormIdProperty, not through a backing field.
			set { SetRefEntity(DeclaraFormProperty, value);}
		}

		/// <summary>
		/// 项号
		/// </summary>
		[Required]
        [Label("项号")]
        [MaxLength(80)]
		public static readonly Property<string> ProjectNoProperty = P<DeclaraFormDetail>.Register(e => e.ProjectNo);

        /// <summary>
		/// 项号
		/// </summary>
		[Label("项号")]
		public string ProjectNo { get => GetProperty(ProjectNoProperty); set => SetProperty(ProjectNoProperty, value); }
		
		/// <summary>
		/// 商品编号
		/// </summary>
		[Label("商品编号")]
		public static readonly Property<string> ProductCodeProperty = P<DeclaraFormDetail>.Register(e => e.ProductCode);

		/// <summary>
		/// 商品编号
		/// </summary>
		[Label("商品编号")]
		public string ProductCode { get => GetProperty(ProductCodeProperty); set => SetProperty(ProductCodeProperty, value); }
		
		/// <summary>
		/// 商品名称
		/// </summary>
		[Label("商品名称")]
		public static readonly Property<string> ProductNameProperty = P<DeclaraFormDetail>.Register(e => e.ProductName);

		/// <summary>
		/// 商品名称
		/// </summary>
		[Label("商品名称")]
		public string ProductName { get => GetProperty(ProductNameProperty); set => SetProperty(ProductNameProperty, value); }
		
        /// <summary>
		/// 规格型号
		/// </summary>
        [Label("规格型号")]
        [MaxLength(400)]
        public static readonly Property<string> SpecificationModelProperty = P<DeclaraFormDetail>.Register(e => e.SpecificationModel);

        /// <summary>
        /// 规格型号
        /// </summary>
		[Label("规格型号")]
        public string SpecificationModel { get => GetProperty(SpecificationModelProperty); set => SetProperty(SpecificationModelProperty, value); }

		/// <summary>
		/// 数量
		/// </summary>
		[Label("数量")]
		public static readonly Property<decimal> QtyProperty = P<DeclaraFormDetail>.Register(e => e.Qty);

		/// <summary>
		/// 数量
		/// </summary>
		[Label("数量")]
		public decimal Qty { get => GetProperty(QtyProperty); set => SetProperty(QtyProperty, value); }
		
		/// <summary>
		/// 单位
		/// </summary>
		[Label("单位")]
		public static readonly Property<string> UnitProperty = P<DeclaraFormDetail>.Register(e => e.Unit);

		/// <summary>
		/// 单位
		/// </summary>
		[Label("单位")]
		public string Unit { get => GetProperty(UnitProperty); set => SetProperty(UnitProperty, value); }
		
		/// <summary>
		/// 最终目的地
		/// </summary>
		[Label("最终目的地")]
		public static readonly Property<string> FinalAddressProperty = P<DeclaraFormDetail>.Register(e => e.FinalAddress);

		/// <summary>
		/// 最终目的地
		/// </summary>
		[Label("最终目的地")]
		public string FinalAddress { get => GetProperty(FinalAddressProperty); set => SetProperty(FinalAddressProperty, value); }
		
		/// <summary>
		/// 原产地
		/// </summary>
		[Label("原产地")]
		public static readonly Property<string> OriginAddressProperty = P<DeclaraFormDetail>.Register(e => e.OriginAddress);

		/// <summary>
		/// 原产地
		/// </summary>
		[Label("原产地")]
		public string OriginAddress { get => GetProperty(OriginAddressProperty); set => SetProperty(OriginAddressProperty, value); }
		
		/// <summary>
		/// 单价
		/// </summary>
		[Label("单价")]
		public static readonly Property<decimal> PriceProperty = P<DeclaraFormDetail>.Register(e => e.Price);

		/// <summary>
		/// 单价
		/// </summary>
		[Label("单价")]
		public decimal Price { get => GetProperty(PriceProperty); set => SetProperty(PriceProperty, value); }
		
		/// <summary>
		/// 总价
		/// </summary>
		[Label("总价")]
		public static readonly Property<decimal> TotalPriceProperty = P<DeclaraFormDetail>.Register(e => e.TotalPrice);

		/// <summary>
		/// 总价
		/// </summary>
		[Label("总价")]
		public decimal TotalPrice { get => GetProperty(TotalPriceProperty); set => SetProperty(TotalPriceProperty, value); }
		
		/// <summary>
		/// 币制
		/// </summary>
		[Label("币制")]
		public static readonly Property<CurrencySystem> CurrencySystemProperty = P<DeclaraFormDetail>.Register(e => e.CurrencySystem);

		/// <summary>
		/// 币制
		/// </summary>
		[Label("币制")]
		public CurrencySystem CurrencySystem { get => GetProperty(CurrencySystemProperty); set => SetProperty(CurrencySystemProperty, value); }
		
		/// <summary>
		/// 征免
		/// </summary>
		[Label("征免")]
		public static readonly Property<string> DutyExemptionProperty = P<DeclaraFormDetail>.Register(e => e.DutyExemption);

		/// <summary>
		/// 征免
		/// </summary>
		[Label("征免")]
		public string DutyExemption { get => GetProperty(DutyExemptionProperty); set => SetProperty(DutyExemptionProperty, value); }
		
		/// <summary>
		/// 用途
		/// </summary>
		[Label("用途")]
		public static readonly Property<string> PurposeProperty = P<DeclaraFormDetail>.Register(e => e.Purpose);

		/// <summary>
		/// 用途
		/// </summary>
		[Label("用途")]
		public string Purpose { get => GetProperty(PurposeProperty); set => SetProperty(PurposeProperty, value); }
		
		/// <summary>
		/// 原理
		/// </summary>
		[Label("原理")]
		public static readonly Property<string> PrincipleProperty = P<DeclaraFormDetail>.Register(e => e.Principle);

		/// <summary>
		/// 原理
		/// </summary>
		[Label("原理")]
		public string Principle { get => GetProperty(PrincipleProperty); set => SetProperty(PrincipleProperty, value); }
		
		/// <summary>
		/// 品牌
		/// </summary>
		[Label("品牌")]
		public static readonly Property<string> BrandProperty = P<DeclaraFormDetail>.Register(e => e.Brand);

		/// <summary>
		/// 品牌
		/// </summary>
		[Label("品牌")]
		public string Brand { get => GetProperty(BrandProperty); set => SetProperty(BrandProperty, value); }
		
		/// <summary>
		/// 注册证
		/// </summary>
		[Label("注册证")]
		public static readonly Property<string> RegistrationProperty = P<DeclaraFormDetail>.Register(e => e.Registration);

		/// <summary>
		/// 注册证
		/// </summary>
		[Label("注册证")]
		public string Registration { get => GetProperty(RegistrationProperty); set => SetProperty(RegistrationProperty, value); }
		
		/// <summary>
		/// 申报要素
		/// </summary>
		[Label("申报要素")]
		public static readonly Property<string> DeclareElementsProperty = P<DeclaraFormDetail>.Register(e => e.DeclareElements);

		/// <summary>
		/// 申报要素
		/// </summary>
		[Label("申报要素")]
		public string DeclareElements { get => GetProperty(DeclareElementsProperty); set => SetProperty(DeclareElementsProperty, value); }
		
		/// <summary>
		/// 品牌类型
		/// </summary>
		[Label("品牌类型")]
		public static readonly Property<BrandType?> BrandTypeProperty = P<DeclaraFormDetail>.Register(e => e.BrandType);

		/// <summary>
		/// 品牌类型
		/// </summary>
		[Label("品牌类型")]
		public BrandType? BrandType { get => GetProperty(BrandTypeProperty); set => SetProperty(BrandTypeProperty, value); }
		

        /// <summary>
        /// 目的国是否享受优惠
        /// </summary>
        [Label("目的国是否享受优惠")]
        [DefaultValue(0)]
        public static readonly Property<YesNo> IsEnjoyDiscountProperty = P<DeclaraFormDetail>.Register(e => e.IsEnjoyDiscount);

        /// <summary>
        /// 目的国是否享受优惠
        /// </summary>
        [Label("目的国是否享受优惠")]
        public YesNo IsEnjoyDiscount { get => GetProperty(IsEnjoyDiscountProperty); set => SetProperty(IsEnjoyDiscountProperty, value); }

        /// <summary>
        /// 是否只读
        /// </summary>
        [Label("是否只读")]
        public static readonly Property<bool> IsReadonlyProperty = P<DeclaraFormDetail>.Register(e => e.IsReadonly);

        /// <summary>
        /// 是否只读
        /// </summary>
        [Label("是否只读")]
        public bool IsReadonly { get => GetProperty(IsReadonlyProperty); set => SetProperty(IsReadonlyProperty, value); }
    }

	/// <summary>
	/// The constraints for this entity sit on its registration fields rather than on the instance
	/// properties: ProjectNo is Required with MaxLength(80), and SpecificationModel has
	/// MaxLength(400).
	/// </summary>
	internal class DeclaraFormDetailConfig : EntityConfig<DeclaraFormDetail> {
		protected override void ConfigMeta() {
			// Detail lines go to the DECLARE_FORM_DE table, and the chained MapAllProperties call
			// covers the registered properties instead of listing them one by one.
			Meta.MapTable("DECLARE_FORM_DE").MapAllProperties();
			// Phantoms are enabled after the table mapping, the same two-step setup that
			// DeclaraFormInfoConfig uses.
			Meta.EnablePhantoms();
		}
	}
}
