using System;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using System.Linq.Expressions;

using System.Xml.Serialization;
namespace CYVIVO.MES.Securitys
{
	/// <summary>
	/// Seven independent switches, one per product code, choose which codes get entered; each value
	/// is held in its registered Property, not in a field.
	/// </summary>
	[Serializable,RootEntity]
	public class InputInfoViewModel : ViewModel
	{
			  /// <summary>
		  /// 主机号
		  /// </summary>
		  [Label("主机号")]
		  public static readonly Property<bool> MainNoProperty = P<InputInfoViewModel>.Register(e => e.MainNo);

		  /// <summary>
		  /// 主机号
		  /// </summary>
		  public bool MainNo
		  {
				// Reads the slot registered as MainNoProperty, so a new switch needs both a
				// registered Property and a wrapper that names it.
				get { return GetProperty(MainNoProperty); }
				// Writes go to the same slot the getter reads; pairing a wrapper with another
				// switch's Property would make two switches share one value.
				set { SetProperty(MainNoProperty, value); }
		  }

			  /// <summary>
		  /// 防伪码
		  /// </summary>
		  [Label("防伪码")]
		  public static readonly Property<bool> SecurityCodeProperty = P<InputInfoViewModel>.Register(e => e.SecurityCode);

		  /// <summary>
		  /// 防伪码
		  /// </summary>
		  public bool SecurityCode
		  {
				get { return GetProperty(SecurityCodeProperty); }
				set { SetProperty(SecurityCodeProperty, value); }
		  }

			  /// <summary>
		  /// 手柄1
		  /// </summary>
		  [Label("手柄1")]
		  public static readonly Property<bool> Handler1Property = P<InputInfoViewModel>.Register(e => e.Handler1);

		  /// <summary>
		  /// 手柄1
		  /// </summary>
		  public bool Handler1
		  {
				get { return GetProperty(Handler1Property); }
				set { SetProperty(Handler1Property, value); }
		  }

			  /// <summary>
		  /// 手柄2
		  /// </summary>
		  [Label("手柄2")]
		  public static readonly Property<bool> Handler2Property = P<InputInfoViewModel>.Register(e => e.Handler2);

		  /// <summary>
		  /// 手柄2
		  /// </summary>
		  public bool Handler2
		  {
				get { return GetProperty(Handler2Property); }
				set { SetProperty(Handler2Property, value); }
		  }

			  /// <summary>
		  /// 内置码
		  /// </summary>
		  [Label("内置码")]
		  public static readonly Property<bool> InnerCodeProperty = P<InputInfoViewModel>.Register(e => e.InnerCode);

		  /// <summary>
		  /// 内置码
		  /// </summary>
		  public bool InnerCode
		  {
				get { return GetProperty(InnerCodeProperty); }
				set { SetProperty(InnerCodeProperty, value); }
		  }

			  /// <summary>
		  /// 关联码1
		  /// </summary>
		  [Label("关联码1")]
		  public static readonly Property<bool> RelationCode1Property = P<InputInfoViewModel>.Register(e => e.RelationCode1);

		  /// <summary>
		  /// 关联码1
		  /// </summary>
		  public bool RelationCode1
		  {
				// Setting one linked-code switch leaves the other two unchanged; no rule here ties
				// them together.
				get { return GetProperty(RelationCode1Property); }
				set { SetProperty(RelationCode1Property, value); }
		  }

			  /// <summary>
		  /// 关联码2
		  /// </summary>
		  [Label("关联码2")]
		  public static readonly Property<bool> RelationCode2Property = P<InputInfoViewModel>.Register(e => e.RelationCode2);

		  /// <summary>
		  /// 关联码2
		  /// </summary>
		  public bool RelationCode2
		  {
				get { return GetProperty(RelationCode2Property); }
				set { SetProperty(RelationCode2Property, value); }
		  }

			  /// <summary>
		  /// 关联码3
		  /// </summary>
		  [Label("关联码3")]
		  public static readonly Property<bool> RelationCode3Property = P<InputInfoViewModel>.Register(e => e.RelationCode3);

		  /// <summary>
		  /// 关联码3
		  /// </summary>
		  public bool RelationCode3
		  {
				get { return GetProperty(RelationCode3Property); }
				set { SetProperty(RelationCode3Property, value); }
		  }

		  }
}
