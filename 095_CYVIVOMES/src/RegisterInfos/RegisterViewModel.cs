/*
 * Holds the form state for binding a register certificate to a work order: order and line
 * identifiers, the product with its code, name and specification shown through view properties,
 * the chosen certificate with its number shown the same way, and a use term.
 * RegisterInfoController.UpdateRegisterInfo reads RegisterInfo, RegisterInfoId and EffectDay from
 * it and writes them onto the work order named by a separate id argument; the other fields are not
 * read there.
 */
namespace CYVIVO.MES.RegisterInfos
{
    using System;
    using System.Linq.Expressions;
    using CYVIVO.Common.Algorithm;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Items;
    using CYVIVO.ObjectModel;

    /// <summary>
    /// 注册证视图模型
    /// </summary> 
    [Serializable, RootEntity, Label("注册证绑定视图")]
    public class RegisterViewModel : ViewModel
    {
        /// <summary>
        /// 工单号
        /// </summary>
        [Label("工单号")]
        public static readonly Property<string> WorkOrderNoProperty = P<RegisterViewModel>.Register(e => e.WorkOrderNo);

        public string WorkOrderNo {
            get { return GetProperty(WorkOrderNoProperty); }
            set { this.SetProperty(WorkOrderNoProperty, value); }
        }

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        public static readonly Property<string> ProductNoProperty = P<RegisterViewModel>.Register(e => e.ProductNo);

        public string ProductNo {
            get { return GetProperty(ProductNoProperty); }
            set { this.SetProperty(ProductNoProperty, value); }
        }

        /// <summary>
        /// 行号
        /// </summary>
		[Label("行号")]
		public static readonly Property<string> LineNoProperty = P<RegisterViewModel>.Register(e => e.LineNo);

		public string LineNo {
			get { return GetProperty(LineNoProperty); }
			set { this.SetProperty(LineNoProperty, value); }
		}

        /// <summary>
        /// 产品ID
        /// </summary>
        [Label("产品")]
        public static readonly IRefIdProperty ProductIdProperty = P<RegisterViewModel>.RegisterRefId(e => e.ProductId);

        /// <summary>
        /// ProductId drives the three read-only view properties below, which follow Product.Code,
        /// Product.Name and Product.SpecificationModel.
        /// </summary>
        public double ProductId {
            get { return (double)GetRefId(ProductIdProperty); }
            set { this.SetRefId(ProductIdProperty, value); }
        }

        /// <summary>
        /// 产品
        /// </summary>
        public static readonly RefEntityProperty<Item> ProductProperty = P<RegisterViewModel>.RegisterRef(e => e.Product, ProductIdProperty);

        public Item Product {
            get { return GetRefEntity(ProductProperty); }
            set { this.SetRefEntity(ProductProperty, value); }
        }
		/// <summary>
		/// 产品编码
		/// </summary>
		[Label("产品编码")]
		public static readonly Property<string> ProductCodeProperty = P<RegisterViewModel>.RegisterView(e => e.ProductCode, p => p.Product.Code);

		/// <summary>
		/// Has no setter: the value comes from the referenced Product, so change ProductId to
		/// change it.
		/// </summary>
		public string ProductCode {
			get { return GetProperty(ProductCodeProperty); }
		}

		/// <summary>
		/// 产品名称
		/// </summary>
		[Label("产品名称")]
		public static readonly Property<string> ProductNameProperty = P<RegisterViewModel>.RegisterView(e => e.ProductName, p => p.Product.Name);

		public string ProductName {
			get { return GetProperty(ProductNameProperty); }
		}

		/// <summary>
		/// 产品型号
		/// </summary>
		[Label("产品型号")]
		public static readonly Property<string> SpecificationModelProperty = P<RegisterViewModel>.RegisterView(e => e.SpecificationModel, p => p.Product.SpecificationModel);

		public string SpecificationModel {
			get { return GetProperty(SpecificationModelProperty); }
		}

        /// <summary>
        /// 注册证ID
        /// </summary>
        [Label("注册证号")]
        public static readonly IRefIdProperty RegisterInfoIdProperty = P<RegisterViewModel>.RegisterRefId<double>(e => e.RegisterInfoId);

        /// <summary>
        /// Nullable so the form can exist with no certificate chosen; UpdateRegisterInfo tests
        /// RegisterInfo for null before calling Value on this id.
        /// </summary>
        public double? RegisterInfoId {
            get { return (double?)GetRefId(RegisterInfoIdProperty); }
            set { this.SetRefId(RegisterInfoIdProperty, value); }
        }

        /// <summary>
        /// 注册证
        /// </summary>
        public static readonly RefEntityProperty<RegisterInfo> RegisterInfoProperty = P<RegisterViewModel>.RegisterRef(e => e.RegisterInfo, RegisterInfoIdProperty);

        /// <summary>
        /// Resolved from RegisterInfoId; a null here makes UpdateRegisterInfo skip both the
        /// work-order update and the binding log.
        /// </summary>
        public RegisterInfo RegisterInfo {
            get { return GetRefEntity(RegisterInfoProperty); }
            set { this.SetRefEntity(RegisterInfoProperty, value); }
        }

	    /// <summary>
	    /// 使用期限
	    /// </summary>
	    [Label("使用期限")]
	    public static readonly Property<string> EffectDayProperty = P<RegisterViewModel>.Register(e => e.EffectDay);

	    /// <summary>
	    /// Copied as-is onto the work order's EffectDay; it is not taken from the chosen
	    /// RegisterInfo.EffectDay.
	    /// </summary>
	    public string EffectDay
	    {
	        get { return GetProperty(EffectDayProperty); }
	        set { this.SetProperty(EffectDayProperty, value); }
	    }

        /// <summary>
        /// 注册证号
        /// </summary>
        [Label("注册证号")]
        public static readonly Property<string> RegisterNoProperty = P<RegisterViewModel>.RegisterView(e => e.RegisterNo, p => p.RegisterInfo.RegisterNo);

        /// <summary>
        /// Read-only mirror of RegisterInfo.RegisterNo; it shares the label of
        /// RegisterInfoIdProperty, so both show as the certificate number.
        /// </summary>
        public string RegisterNo {
            get { return GetProperty(RegisterNoProperty); }
        }
    }
}
