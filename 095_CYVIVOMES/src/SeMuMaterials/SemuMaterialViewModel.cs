/*
 * Holds one row of the colour masterbatch (色母) unloading report as a view model whose values all
 * live in managed properties registered statically through P<SemuMaterialViewModel>.Register, not
 * in ordinary backing fields. The ConditionQueryType attribute names SemuMaterialViewModelCriteria
 * as its query type, and that criteria's Fetch obtains the list from SeMuMaterialDataController. A
 * row carries a notice number, an operating rate, two boolean status flags, a record time, twelve
 * setting/actual pairs and two totals, which makes 31 properties. The class contains no logic:
 * each accessor only forwards to GetProperty or SetProperty with its own static field, and every
 * numeric reading is typed as string.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items.Items;

namespace CYVIVO.MES.SeMuMaterials
{
    /// <summary>
    /// 色母下料报表
    /// </summary>
    [RootEntity()]
    [ConditionQueryType(typeof(SemuMaterialViewModelCriteria))]
    [Serializable()]
    [Label("色母下料报表")]
    public class SemuMaterialViewModel : ViewModel
    {
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> ProductNoteNoProperty = P<SemuMaterialViewModel>.Register(e => e.ProductNoteNo);
		/// <summary>
		/// 通知单号
		/// </summary>
		public string ProductNoteNo
		{
			// The getter reads through the static ProductNoteNoProperty field, and the Register
			// lambda e => e.ProductNoteNo ties that field to this CLR property. The field and the
			// accessor must therefore keep naming the same member, or labels and registered
			// metadata would describe a different slot than the one this property reads.
			get {  return GetProperty(ProductNoteNoProperty); }
			// The setter writes through the same static field that the getter reads from. Every
			// pair in this class follows that rule; pointing a getter and a setter at different
			// Property fields would split one column's value across two slots.
			set { SetProperty(ProductNoteNoProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 稼动率
        /// </summary>
        [Label("稼动率")]
        public static readonly Property<string> OpRateProperty = P<SemuMaterialViewModel>.Register(e => e.OpRate);
		/// <summary>
		/// 稼动率
		/// </summary>
		public string OpRate
		{
			// OpRate is a string, not a number, so the text assigned here is returned exactly as
			// given. Arithmetic or comparison on the rate needs the consumer to parse it, and it
			// must handle null or non-numeric text.
			get {  return GetProperty(OpRateProperty); }
			set { SetProperty(OpRateProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 计量开始
        /// </summary>
        [Label("计量开始")]
        public static readonly Property<bool> AutoStatusProperty = P<SemuMaterialViewModel>.Register(e => e.AutoStatus);
		/// <summary>
		/// 计量开始
		/// </summary>
		public bool AutoStatus
		{
			// AutoStatus is a plain bool, so the row records only whether this step happened. It
			// holds no time or quantity for it.
			get {  return GetProperty(AutoStatusProperty); }
			set { SetProperty(AutoStatusProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 热混放料
        /// </summary>
        [Label("热混放料")]
        public static readonly Property<bool> HotMixedStatusProperty = P<SemuMaterialViewModel>.Register(e => e.HotMixedStatus);
		/// <summary>
		/// 热混放料
		/// </summary>
		public bool HotMixedStatus
		{
			// HotMixedStatus is also a bool, so a row shows this step only as on or off.
			get {  return GetProperty(HotMixedStatusProperty); }
			set { SetProperty(HotMixedStatusProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 记录时间
        /// </summary>
        [Label("记录时间")]
        public static readonly Property<DateTime> RecordTimeProperty = P<SemuMaterialViewModel>.Register(e => e.RecordTime);
		/// <summary>
		/// 记录时间
		/// </summary>
		public DateTime RecordTime
		{
			// RecordTime is a non-nullable DateTime, so unlike the string-typed readings it cannot
			// hold null to mean "no time". It is the one typed value in the row that can be
			// compared or ordered without parsing.
			get {  return GetProperty(RecordTimeProperty); }
			set { SetProperty(RecordTimeProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 一号设定值
        /// </summary>
        [Label("一号设定值")]
        public static readonly Property<string> Com1SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com1Setting);
		/// <summary>
		/// 一号设定值
		/// </summary>
		public string Com1Setting
		{
			// Each numbered station has a setting value (设定值) and an actual value (实际值), both held
			// as strings. Compare them numerically only after parsing, because as text "9" sorts
			// after "10", since '9' is greater than '1'.
			get {  return GetProperty(Com1SettingProperty); }
			set { SetProperty(Com1SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 一号实际值
        /// </summary>
        [Label("一号实际值")]
        public static readonly Property<string> Com1ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com1Actual);
		/// <summary>
		/// 一号实际值
		/// </summary>
		public string Com1Actual
		{
			// Nothing here checks the actual value against its setting. A deviation such as
			// setting "12.5" and actual "12.3" only becomes 0.2 after the caller parses both
			// strings and subtracts.
			get {  return GetProperty(Com1ActualProperty); }
			set { SetProperty(Com1ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 二号设定值
        /// </summary>
        [Label("二号设定值")]
        public static readonly Property<string> Com2SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com2Setting);
		/// <summary>
		/// 二号设定值
		/// </summary>
		public string Com2Setting
		{
			get {  return GetProperty(Com2SettingProperty); }
			set { SetProperty(Com2SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 二号实际值
        /// </summary>
        [Label("二号实际值")]
        public static readonly Property<string> Com2ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com2Actual);
		/// <summary>
		/// 二号实际值
		/// </summary>
		public string Com2Actual
		{
			get {  return GetProperty(Com2ActualProperty); }
			set { SetProperty(Com2ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 三号设定值
        /// </summary>
        [Label("三号设定值")]
        public static readonly Property<string> Com3SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com3Setting);
		/// <summary>
		/// 三号设定值
		/// </summary>
		public string Com3Setting
		{
			// Station three follows the same pattern: one string setting and one string actual,
			// each in its own registered field, with no link between them in this class.
			get {  return GetProperty(Com3SettingProperty); }
			set { SetProperty(Com3SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 三号实际值
        /// </summary>
        [Label("三号实际值")]
        public static readonly Property<string> Com3ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com3Actual);
		/// <summary>
		/// 三号实际值
		/// </summary>
		public string Com3Actual
		{
			get {  return GetProperty(Com3ActualProperty); }
			set { SetProperty(Com3ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 四号设定值
        /// </summary>
        [Label("四号设定值")]
        public static readonly Property<string> Com4SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com4Setting);
		/// <summary>
		/// 四号设定值
		/// </summary>
		public string Com4Setting
		{
			get {  return GetProperty(Com4SettingProperty); }
			set { SetProperty(Com4SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 四号实际值
        /// </summary>
        [Label("四号实际值")]
        public static readonly Property<string> Com4ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com4Actual);
		/// <summary>
		/// 四号实际值
		/// </summary>
		public string Com4Actual
		{
			get {  return GetProperty(Com4ActualProperty); }
			set { SetProperty(Com4ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 五号设定值
        /// </summary>
        [Label("五号设定值")]
        public static readonly Property<string> Com5SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com5Setting);
		/// <summary>
		/// 五号设定值
		/// </summary>
		public string Com5Setting
		{
			get {  return GetProperty(Com5SettingProperty); }
			set { SetProperty(Com5SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 五号实际值
        /// </summary>
        [Label("五号实际值")]
        public static readonly Property<string> Com5ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com5Actual);
		/// <summary>
		/// 五号实际值
		/// </summary>
		public string Com5Actual
		{
			// The actual value for station five is independent of Com5Setting. Setting one of them
			// never changes the other.
			get {  return GetProperty(Com5ActualProperty); }
			set { SetProperty(Com5ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 六号设定值
        /// </summary>
        [Label("六号设定值")]
        public static readonly Property<string> Com6SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com6Setting);
		/// <summary>
		/// 六号设定值
		/// </summary>
		public string Com6Setting
		{
			get {  return GetProperty(Com6SettingProperty); }
			set { SetProperty(Com6SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 六号实际值
        /// </summary>
        [Label("六号实际值")]
        public static readonly Property<string> Com6ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com6Actual);
		/// <summary>
		/// 六号实际值
		/// </summary>
		public string Com6Actual
		{
			get {  return GetProperty(Com6ActualProperty); }
			set { SetProperty(Com6ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 七号设定值
        /// </summary>
        [Label("七号设定值")]
        public static readonly Property<string> Com7SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com7Setting);
		/// <summary>
		/// 七号设定值
		/// </summary>
		public string Com7Setting
		{
			get {  return GetProperty(Com7SettingProperty); }
			set { SetProperty(Com7SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 七号实际值
        /// </summary>
        [Label("七号实际值")]
        public static readonly Property<string> Com7ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com7Actual);
		/// <summary>
		/// 七号实际值
		/// </summary>
		public string Com7Actual
		{
			get {  return GetProperty(Com7ActualProperty); }
			set { SetProperty(Com7ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 八号设定值
        /// </summary>
        [Label("八号设定值")]
        public static readonly Property<string> Com8SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com8Setting);
		/// <summary>
		/// 八号设定值
		/// </summary>
		public string Com8Setting
		{
			get {  return GetProperty(Com8SettingProperty); }
			set { SetProperty(Com8SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 八号实际值
        /// </summary>
        [Label("八号实际值")]
        public static readonly Property<string> Com8ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com8Actual);
		/// <summary>
		/// 八号实际值
		/// </summary>
		public string Com8Actual
		{
			get {  return GetProperty(Com8ActualProperty); }
			set { SetProperty(Com8ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 九号设定值
        /// </summary>
        [Label("九号设定值")]
        public static readonly Property<string> Com9SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com9Setting);
		/// <summary>
		/// 九号设定值
		/// </summary>
		public string Com9Setting
		{
			get {  return GetProperty(Com9SettingProperty); }
			set { SetProperty(Com9SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 九号实际值
        /// </summary>
        [Label("九号实际值")]
        public static readonly Property<string> Com9ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com9Actual);
		/// <summary>
		/// 九号实际值
		/// </summary>
		public string Com9Actual
		{
			// Station nine is the last numbered station with a single setting/actual pair. The
			// pairs after it are named by sub-position.
			get {  return GetProperty(Com9ActualProperty); }
			set { SetProperty(Com9ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 十号1设定值
        /// </summary>
        [Label("十号1设定值")]
        public static readonly Property<string> Com101SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com101Setting);
		/// <summary>
		/// 十号1设定值
		/// </summary>
		public string Com101Setting
		{
			// Stations one to nine have one pair each, while the tenth is split into three pairs,
			// 101, 102 and 103. Code that walks the stations must treat station ten as three
			// entries, giving twelve pairs in all rather than ten.
			get {  return GetProperty(Com101SettingProperty); }
			set { SetProperty(Com101SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 十号1实际值
        /// </summary>
        [Label("十号1实际值")]
        public static readonly Property<string> Com101ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com101Actual);
		/// <summary>
		/// 十号1实际值
		/// </summary>
		public string Com101Actual
		{
			get {  return GetProperty(Com101ActualProperty); }
			set { SetProperty(Com101ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 十号2设定值
        /// </summary>
        [Label("十号2设定值")]
        public static readonly Property<string> Com102SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com102Setting);
		/// <summary>
		/// 十号2设定值
		/// </summary>
		public string Com102Setting
		{
			// The second sub-position of station ten keeps its own setting, separate from
			// Com101Setting and Com103Setting.
			get {  return GetProperty(Com102SettingProperty); }
			set { SetProperty(Com102SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 十号2实际值
        /// </summary>
        [Label("十号2实际值")]
        public static readonly Property<string> Com102ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com102Actual);
		/// <summary>
		/// 十号2实际值
		/// </summary>
		public string Com102Actual
		{
			get {  return GetProperty(Com102ActualProperty); }
			set { SetProperty(Com102ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 十号3设定值
        /// </summary>
        [Label("十号3设定值")]
        public static readonly Property<string> Com103SettingProperty = P<SemuMaterialViewModel>.Register(e => e.Com103Setting);
		/// <summary>
		/// 十号3设定值
		/// </summary>
		public string Com103Setting
		{
			get {  return GetProperty(Com103SettingProperty); }
			set { SetProperty(Com103SettingProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 十号3实际值
        /// </summary>
        [Label("十号3实际值")]
        public static readonly Property<string> Com103ActualProperty = P<SemuMaterialViewModel>.Register(e => e.Com103Actual);
		/// <summary>
		/// 十号3实际值
		/// </summary>
		public string Com103Actual
		{
			// Com103Actual is the last of the twelve actual-value properties. A new station needs
			// both a registered field and an accessor pair, declared the same way as here.
			get {  return GetProperty(Com103ActualProperty); }
			set { SetProperty(Com103ActualProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 设置值求和
        /// </summary>
        [Label("设置值求和")]
        public static readonly Property<string> SettingAllProperty = P<SemuMaterialViewModel>.Register(e => e.SettingAll);
		/// <summary>
		/// 设置值求和
		/// </summary>
		public string SettingAll
		{
			// SettingAll is a stored string, not computed from the twelve setting properties, and
			// this class never updates it when a Com…Setting changes. The total matches its parts
			// only if whoever fills the row writes it consistently. For example, settings "1.5"
			// and "2.5" with the other stations empty add up to 4 only if "4" is assigned here.
			get {  return GetProperty(SettingAllProperty); }
			set { SetProperty(SettingAllProperty, value); }
		}
		
		
		
	

		
        /// <summary>
        /// 实际值求和
        /// </summary>
        [Label("实际值求和")]
        public static readonly Property<string> ActualAllProperty = P<SemuMaterialViewModel>.Register(e => e.ActualAll);
		/// <summary>
		/// 实际值求和
		/// </summary>
		public string ActualAll
		{
			// ActualAll works the same way as SettingAll: it is assigned, not derived from the
			// Com…Actual values, so it can disagree with them if the filler sets them
			// inconsistently.
			get {  return GetProperty(ActualAllProperty); }
			set { SetProperty(ActualAllProperty, value); }
		}
		
		
		
	

		
    }
}
