/*
 * Persistent root entity for an alert type, with a unique name up to 80 characters and a required
 * description; alerters reference it by AlerterTypeId, and AlerterTypeNoReferencedRule refuses
 * deleting a type still referenced.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Alert
{
	/// <summary>
	/// 预警类型,Entity类型
	/// </summary>
	[global::System.Serializable]
	[RootEntity]
	[CriteriaQuery]
	[Label("预警类型")]
	[DisplayMember("Name")]
	public class AlerterType : DataEntity
	{
		#region 基本属性

		/// <summary>
		/// Name，AlerterType默认基础属性
		/// </summary>
		[Required]
		[NotDuplicate]
		[MaxLength(80)]
		[Label("名称")]
		public static readonly Property<string> NameProperty = P<AlerterType>.Register( e => e.Name);
		public string Name
		{
			get { return GetProperty(NameProperty); }
			set { SetProperty(NameProperty, value); }
		}


		/// <summary>
		/// Description，AlerterType默认基础属性
		/// </summary>
		[Required]
		[MaxLength(100)]
		[Label("描述")]
		public static readonly Property<string> DescriptionProperty = P<AlerterType>.Register( e => e.Description);
		/// <summary>
		/// Validated at 100 characters, while AlerterTypeConfig sizes the column at 400, so
		/// validation is the tighter bound.
		/// </summary>
		public string Description
		{
			get { return GetProperty(DescriptionProperty); }
			set { SetProperty(DescriptionProperty, value); }
		}
		#endregion
	}
}
