/*
 * Holds, as a serializable root view model, the settings for nine kinds of item: MainNo,
 * SecurityCode, Handler1, Handler2, InnerCode, RelationCode1 to RelationCode3 and
 * AdditionalAccessories. Each item has three properties: a bool flag, an int? count with the Num
 * suffix and a bool with the Upload suffix. No property keeps its own backing field; every getter
 * and setter passes the matching static Property key to the base class's GetProperty and
 * SetProperty, so the values live in the store behind those calls. The class has no methods or
 * checks of its own, so any rule that links a flag to its count or upload setting lives outside
 * it.
 */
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
	/// Each static Property field is registered once for this type through
	/// P&lt;InputInfoViewModel&gt;.Register, with a lambda naming the CLR property. That lambda and
	/// the key used in the getter and setter must name the same member, or the value would be read
	/// or written under another property's key.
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
				// Reads through MainNoProperty rather than a field. A copied accessor that kept
				// another key, say SecurityCodeProperty, would make MainNo and SecurityCode show
				// the same stored value.
				get { return GetProperty(MainNoProperty); }
				// Writes go only through SetProperty, so whatever the base class does on that call
				// also covers this property; assigning a field directly would skip it.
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
				// SecurityCode is only a flag; its count and upload choice are the separate
				// SecurityCodeNum and SecurityCodeUpload properties further down.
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
				// Handler1 and Handler2 follow the same pattern with their own keys and share no
				// state, so turning one on leaves the other unchanged.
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
				// InnerCode is independent of the relation codes below; no property here sets or
				// clears another.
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
				// RelationCode1 to RelationCode3 are three separate flags, not a list, so a fourth
				// code would need another key, property and its Num and Upload partners.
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

		  /// <summary>
		  /// 额外配件
		  /// </summary>
		  [Label("额外配件")]
		  public static readonly Property<bool> AdditionalAccessoriesProperty = P<InputInfoViewModel>.Register(e => e.AdditionalAccessories);
		  /// <summary>
		  /// This is the last of the nine flags; from here on, each item gets a count and an upload
		  /// choice, in the same order as the flags.
		  /// </summary>
		  public bool AdditionalAccessories
		  {
				get { return GetProperty(AdditionalAccessoriesProperty); }
				set { SetProperty(AdditionalAccessoriesProperty, value); }
		  }

		  /// <summary>
		  /// 主机号数量
		  /// </summary>
		  [Label("主机号数量")]
		  public static readonly Property<int?> MainNoNumProperty = P<InputInfoViewModel>.Register(e => e.MainNoNum);
		  /// <summary>
		  /// Counts are int?, so null stays distinct from 0: lifted arithmetic such as MainNoNum +
		  /// 1 gives null while the count is unset, and MainNoNum &gt; 0 is false for null.
		  /// </summary>
		  public int? MainNoNum
		  {
				get { return GetProperty(MainNoNumProperty); }
				set { SetProperty(MainNoNumProperty, value); }
		  }

		  /// <summary>
		  /// 主机号上传防伪
		  /// </summary>
		  [Label("主机号上传防伪")]
		  public static readonly Property<bool> MainNoUploadProperty = P<InputInfoViewModel>.Register(e => e.MainNoUpload);
		  /// <summary>
		  /// MainNoUpload is a separate bool from MainNo; nothing here ties the two, so they can be
		  /// true or false in any mix.
		  /// </summary>
		  public bool MainNoUpload
		  {
				get { return GetProperty(MainNoUploadProperty); }
				set { SetProperty(MainNoUploadProperty, value); }
		  }

		  /// <summary>
		  /// 防伪码数量
		  /// </summary>
		  [Label("防伪码数量")]
		  public static readonly Property<int?> SecurityCodeNumProperty = P<InputInfoViewModel>.Register(e => e.SecurityCodeNum);
		  /// <summary>
		  /// SecurityCodeNum has no range check, so zero or a negative number reaches SetProperty
		  /// unchanged.
		  /// </summary>
		  public int? SecurityCodeNum
		  {
				get { return GetProperty(SecurityCodeNumProperty); }
				set { SetProperty(SecurityCodeNumProperty, value); }
		  }

		  /// <summary>
		  /// 防伪码上传防伪
		  /// </summary>
		  [Label("防伪码上传防伪")]
		  public static readonly Property<bool> SecurityCodeUploadProperty = P<InputInfoViewModel>.Register(e => e.SecurityCodeUpload);
		  public bool SecurityCodeUpload
		  {
				get { return GetProperty(SecurityCodeUploadProperty); }
				set { SetProperty(SecurityCodeUploadProperty, value); }
		  }

		  /// <summary>
		  /// 手柄1数量
		  /// </summary>
		  [Label("手柄1数量")]
		  public static readonly Property<int?> Handler1NumProperty = P<InputInfoViewModel>.Register(e => e.Handler1Num);
		  /// <summary>
		  /// Handler1Num and Handler1Upload pair with Handler1 by name only; no member links them
		  /// in code.
		  /// </summary>
		  public int? Handler1Num
		  {
				get { return GetProperty(Handler1NumProperty); }
				set { SetProperty(Handler1NumProperty, value); }
		  }

		  /// <summary>
		  /// 手柄1上传防伪
		  /// </summary>
		  [Label("手柄1上传防伪")]
		  public static readonly Property<bool> Handler1UploadProperty = P<InputInfoViewModel>.Register(e => e.Handler1Upload);
		  public bool Handler1Upload
		  {
				get { return GetProperty(Handler1UploadProperty); }
				set { SetProperty(Handler1UploadProperty, value); }
		  }

		  /// <summary>
		  /// 手柄2数量
		  /// </summary>
		  [Label("手柄2数量")]
		  public static readonly Property<int?> Handler2NumProperty = P<InputInfoViewModel>.Register(e => e.Handler2Num);
		  /// <summary>
		  /// Handler2Num follows the same nullable rule: null while unset, and any int otherwise.
		  /// </summary>
		  public int? Handler2Num
		  {
				get { return GetProperty(Handler2NumProperty); }
				set { SetProperty(Handler2NumProperty, value); }
		  }

		  /// <summary>
		  /// 手柄2上传防伪
		  /// </summary>
		  [Label("手柄2上传防伪")]
		  public static readonly Property<bool> Handler2UploadProperty = P<InputInfoViewModel>.Register(e => e.Handler2Upload);
		  public bool Handler2Upload
		  {
				get { return GetProperty(Handler2UploadProperty); }
				set { SetProperty(Handler2UploadProperty, value); }
		  }

		  /// <summary>
		  /// 内置码数量
		  /// </summary>
		  [Label("内置码数量")]
		  public static readonly Property<int?> InnerCodeNumProperty = P<InputInfoViewModel>.Register(e => e.InnerCodeNum);
		  public int? InnerCodeNum
		  {
				get { return GetProperty(InnerCodeNumProperty); }
				set { SetProperty(InnerCodeNumProperty, value); }
		  }

		  /// <summary>
		  /// 内置码上传防伪
		  /// </summary>
		  [Label("内置码上传防伪")]
		  public static readonly Property<bool> InnerCodeUploadProperty = P<InputInfoViewModel>.Register(e => e.InnerCodeUpload);
		  public bool InnerCodeUpload
		  {
				get { return GetProperty(InnerCodeUploadProperty); }
				set { SetProperty(InnerCodeUploadProperty, value); }
		  }

		  /// <summary>
		  /// 关联码1数量
		  /// </summary>
		  [Label("关联码1数量")]
		  public static readonly Property<int?> RelationCode1NumProperty = P<InputInfoViewModel>.Register(e => e.RelationCode1Num);
		  /// <summary>
		  /// Relation code counts are kept per code, and a sum needs each null handled, since
		  /// RelationCode1Num + RelationCode2Num is null if either one is null.
		  /// </summary>
		  public int? RelationCode1Num
		  {
				get { return GetProperty(RelationCode1NumProperty); }
				set { SetProperty(RelationCode1NumProperty, value); }
		  }

		  /// <summary>
		  /// 关联码1上传防伪
		  /// </summary>
		  [Label("关联码1上传防伪")]
		  public static readonly Property<bool> RelationCode1UploadProperty = P<InputInfoViewModel>.Register(e => e.RelationCode1Upload);
		  public bool RelationCode1Upload
		  {
				get { return GetProperty(RelationCode1UploadProperty); }
				set { SetProperty(RelationCode1UploadProperty, value); }
		  }

		  /// <summary>
		  /// 关联码2数量
		  /// </summary>
		  [Label("关联码2数量")]
		  public static readonly Property<int?> RelationCode2NumProperty = P<InputInfoViewModel>.Register(e => e.RelationCode2Num);
		  public int? RelationCode2Num
		  {
				get { return GetProperty(RelationCode2NumProperty); }
				set { SetProperty(RelationCode2NumProperty, value); }
		  }

		  /// <summary>
		  /// 关联码2上传防伪
		  /// </summary>
		  [Label("关联码2上传防伪")]
		  public static readonly Property<bool> RelationCode2UploadProperty = P<InputInfoViewModel>.Register(e => e.RelationCode2Upload);
		  public bool RelationCode2Upload
		  {
				get { return GetProperty(RelationCode2UploadProperty); }
				set { SetProperty(RelationCode2UploadProperty, value); }
		  }

		  /// <summary>
		  /// 关联码3数量
		  /// </summary>
		  [Label("关联码3数量")]
		  public static readonly Property<int?> RelationCode3NumProperty = P<InputInfoViewModel>.Register(e => e.RelationCode3Num);
		  public int? RelationCode3Num
		  {
				get { return GetProperty(RelationCode3NumProperty); }
				set { SetProperty(RelationCode3NumProperty, value); }
		  }

		  /// <summary>
		  /// 关联码3上传防伪
		  /// </summary>
		  [Label("关联码3上传防伪")]
		  public static readonly Property<bool> RelationCode3UploadProperty = P<InputInfoViewModel>.Register(e => e.RelationCode3Upload);
		  /// <summary>
		  /// RelationCode3Upload completes the third relation code's set of flag, count and upload
		  /// choice.
		  /// </summary>
		  public bool RelationCode3Upload
		  {
				get { return GetProperty(RelationCode3UploadProperty); }
				set { SetProperty(RelationCode3UploadProperty, value); }
		  }

		  /// <summary>
		  /// 额外配件数量
		  /// </summary>
		  [Label("额外配件数量")]
		  public static readonly Property<int?> AdditionalAccessoriesNumProperty = P<InputInfoViewModel>.Register(e => e.AdditionalAccessoriesNum);
		  public int? AdditionalAccessoriesNum
		  {
				get { return GetProperty(AdditionalAccessoriesNumProperty); }
				set { SetProperty(AdditionalAccessoriesNumProperty, value); }
		  }

		  /// <summary>
		  /// 额外配件上传防伪
		  /// </summary>
		  [Label("额外配件上传防伪")]
		  public static readonly Property<bool> AdditionalAccessoriesUploadProperty = P<InputInfoViewModel>.Register(e => e.AdditionalAccessoriesUpload);
		  /// <summary>
		  /// This is the last registered property; an item added after it needs its own static key,
		  /// label and accessor pair to keep the same three-part pattern.
		  /// </summary>
		  public bool AdditionalAccessoriesUpload
		  {
				get { return GetProperty(AdditionalAccessoriesUploadProperty); }
				set { SetProperty(AdditionalAccessoriesUploadProperty, value); }
		  }

		  }
}
