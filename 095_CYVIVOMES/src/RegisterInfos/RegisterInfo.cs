/*
 * Defines the register certificate entity, tied to a product model and carrying the certificate
 * number, use term, state, product name, validity dates and UDI model. Its config maps the entity
 * to table SP_REGISTER and rejects a second record with the same model and certificate number.
 * RegisterInfoController in this document treats a record as usable only when State is Active and
 * the database time lies between EffectiveDate and ExpiringDate, both bounds inclusive.
 */
using CYVIVO.MetaModel;
namespace CYVIVO.MES.RegisterInfos
{
    using System;
    using System.Linq.Expressions;
    using CYVIVO.Common;
    using CYVIVO.Common.Algorithm;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Items;
    using CYVIVO.MES.WorkOrders;
    using CYVIVO.ObjectModel;

    /// <summary>
	/// 注册信息实体
	/// </summary>
	[Serializable, CriteriaQuery, Label("注册信息"), RootEntity, DisplayMember("RegisterNo")]
    public class RegisterInfo : DataEntity, IStateEntity
	{
		/// <summary>
		/// 产品机型属性
		/// </summary>
		[Label("产品机型")]
		public static readonly IRefIdProperty ProductModelIdProperty = P<RegisterInfo>.RegisterRefId(e => e.ProductModelId);

		/// <summary>
		/// Read through the ref-id property and cast to a non-nullable double, unlike
		/// RegisterViewModel.RegisterInfoId, which stays nullable.
		/// </summary>
		public double ProductModelId {
			get { return (double)GetRefId(ProductModelIdProperty); }
			set { this.SetRefId(ProductModelIdProperty, value); }
		}

		/// <summary>
		/// 产品机型引用属性
		/// </summary>
		public static readonly RefEntityProperty<ProductModel> ProductModelProperty = P<RegisterInfo>.RegisterRef(e => e.ProductModel, ProductModelIdProperty);
		
		public ProductModel ProductModel {
			get { return GetRefEntity(ProductModelProperty); }
			set { this.SetRefEntity(ProductModelProperty, value); }
		}

		/// <summary>
		/// 注册证号属性
		/// </summary>
        [Label("注册证号"), Required]
		public static readonly Property<string> RegisterNoProperty = P<RegisterInfo>.Register(e => e.RegisterNo);

		public string RegisterNo {
			get { return GetProperty(RegisterNoProperty); }
			set { this.SetProperty(RegisterNoProperty, value);}
		}

		/// <summary>
		/// 使用期限属性
		/// </summary>
        [Label("使用期限"), Required]
		public static readonly Property<string> EffectDayProperty = P<RegisterInfo>.Register(e => e.EffectDay);

		/// <summary>
		/// EffectDay is free text, not a date; UpdateRegisterInfo copies the view model's own
		/// EffectDay onto the work order, not this one.
		/// </summary>
		public string EffectDay {
			get { return GetProperty(EffectDayProperty); }
			set { this.SetProperty(EffectDayProperty, value);}
		}

		/// <summary>
		/// 状态
		/// </summary>
		[Label("状态")]
		public static readonly Property<State> StateProperty = P<RegisterInfo>.Register(e => e.State);
		
		/// <summary>
		/// Only Active records pass the register lookups in RegisterInfoController; records in
		/// other states are kept but skipped by those lookups.
		/// </summary>
		public State State {
			get { return GetProperty(StateProperty); }
			set { this.SetProperty(StateProperty, value);}
		}

		/// <summary>
		/// 产品名称
		/// </summary>
		[Label("产品名称"),Required]
		public static readonly Property<string> ProductNameProperty = P<RegisterInfo>.Register(p => p.ProductName);
		public string ProductName {
			get { return GetProperty(ProductNameProperty); }
			set { this.SetProperty(ProductNameProperty, value); }
		}

		/// <summary>
		/// 证书生效日期
		/// </summary>
		[Label("生效日期")]
		public static readonly Property<DateTime> EffectiveDateProperty = P<RegisterInfo>.Register(p => p.EffectiveDate);

		/// <summary>
		/// Together with ExpiringDate this forms the validity window that the controller checks
		/// against database time, with both bounds counted as valid.
		/// </summary>
		public DateTime EffectiveDate {
			get { return GetProperty(EffectiveDateProperty); }
			set { this.SetProperty(EffectiveDateProperty, value); }
		}

		/// <summary>
		/// 证书失效日期
		/// </summary>
		[Label("失效日期")]
		public static readonly Property<DateTime> ExpiringDateProperty = P<RegisterInfo>.Register(p => p.ExpiringDate);

		public DateTime ExpiringDate {
			get { return GetProperty(ExpiringDateProperty); }
			set { this.SetProperty(ExpiringDateProperty, value); }
		}

		/// <summary>
		/// UDI型号
		/// </summary>
		[Label("UDI型号")]
		public static readonly Property<string> UdiModelProperty = P<RegisterInfo>.Register(p => p.UdiModel);
		public string UdiModel {
			get { return GetProperty(UdiModelProperty); }
			set { this.SetProperty(UdiModelProperty, value); }
		}
	}

	internal class RegisterInfoConfig: EntityConfig<RegisterInfo>
    {
        protected override void ConfigMeta()
		{
			Meta.MapTable("SP_REGISTER").MapAllProperties();
			Meta.EnablePhantoms();
		}

        protected override void AddValidations(IValidationDeclarer rules)
        {
            base.AddValidations(rules);
			// The check covers the pair, so one model may have several certificate numbers and one
			// number may appear under several models; only an exact repeat of both is rejected.
			rules.AddRule(new NotDuplicateRule
			{
				Properties = { RegisterInfo.ProductModelIdProperty, RegisterInfo.RegisterNoProperty },
				MessageBuilder = _ => "产品机型+注册证号不能重复".L10N()
			});
        }
    }
}
