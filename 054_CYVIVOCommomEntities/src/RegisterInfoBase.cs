/*
 * Defines the registration-info root entity, which holds a registration certificate number, a
 * machine model and a product service life, all as strings in managed properties. It is marked for
 * criteria queries and shows RegisterNo as its display member. Its config maps it to SP_REGISTER
 * and rejects a duplicate model plus number pair.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;
namespace CYVIVO.Commom.Entities {
	/// <summary>
	/// 注册信息
	/// </summary>
	[Serializable]
	[Label("注册信息")]
	[CriteriaQuery]
	[RootEntity]
	[DisplayMember("RegisterNo")]
	public class RegisterInfoBase : DataEntity {

		/// <summary>
		/// 注册证号
		/// </summary>
		[Label("注册证号")]
		public static readonly Property<string> RegisterNoProperty = P<RegisterInfoBase>.Register(e => e.RegisterNo);
		
		/// <summary>
		/// 注册证号
		/// </summary>
		public string RegisterNo { 
			get { return GetProperty(RegisterNoProperty); }
			set { SetProperty(RegisterNoProperty, value); }
		}

		/// <summary>
		/// 机器型号
		/// </summary>
		[Label("机器型号")]
		public static readonly Property<string> UdiModelProperty = P<RegisterInfoBase>.Register(e => e.UdiModel);
		
		/// <summary>
		/// 机器型号
		/// </summary>
		public string UdiModel { 
			get { return GetProperty(UdiModelProperty); }
			set { SetProperty(UdiModelProperty, value); }
		}

		/// <summary>
		/// 产品使用年限
		/// </summary>
		[Label("产品使用年限")]
		[Required]
		public static readonly Property<string> EffectDayProperty = P<RegisterInfoBase>.Register(e => e.EffectDay);

		/// <summary>
		/// 产品使用年限
		/// </summary>
		public string EffectDay { 
			// Service life is stored as text rather than a number, and of the three properties
			// only this one is marked Required.
			get { return GetProperty(EffectDayProperty); }
			set { SetProperty(EffectDayProperty, value); }
		}
	}
}
