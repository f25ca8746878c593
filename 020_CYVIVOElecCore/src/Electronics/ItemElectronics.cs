/*
 * Holds the electronics-industry settings for one item as a root data entity: moisture-sensitive
 * device (MSD) data, solder paste warming, mixing and opened-package life limits, a viscosity
 * range, static-sensitivity and humidity grades, and panel count. Each value is registered once as
 * a static Property and exposed through an instance property whose getter and setter pass through
 * the base class's GetProperty and SetProperty, so the values live in the managed property store
 * rather than in fields. The entity links to its item through the ItemId/Item pair. The five
 * string properties ending in Ext are excluded from column mapping by ItemElectronicsConfig, so
 * they are never stored in the table.
 */
using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.Core.Electronics {
  #region Entity<ItemElectronics>

  /// <summary>
  /// 物料电子信息
  /// </summary>
  [Serializable]
  [RootEntity]
  [Label("电子行业")]
  public class ItemElectronics : DataEntity
  {
    /// <summary>
    /// The constructor is the only place in this class that gives a property a starting value;
    /// every other property starts at whatever the property store returns for it.
    /// </summary>
    public ItemElectronics() {
      // PanelQty is a non-nullable int with no MinValue attribute, so this assignment is what
      // makes a new record start at one board per panel; it goes through the normal setter like
      // any later change.
      this.PanelQty = 1;
    }
    #region Properties

        /// <summary>
        /// 启用
        /// </summary>
        [Label("启用")]
        public static readonly Property<bool> IsUseMSDProperty = P<ItemElectronics>.Register(e => e.IsUseMSD);
        /// <summary>
        /// MSD厚度(mm)
        /// </summary>
        [Label("MSD厚度（mm）")]
[MinValue(0)]
        public static readonly Property<decimal?> MSDThicknessProperty = P<ItemElectronics>.Register(e => e.MSDThickness);
        /// <summary>
        /// 可暴露时间预警(H)
        /// </summary>
        [Label("可暴露时间预警(H)")]

        public static readonly Property<int?> FloorLifeWarningProperty = P<ItemElectronics>.Register(e => e.FloorLifeWarning);
        /// <summary>
        /// 品质确认
        /// </summary>
        [Label("品质确认")]

        public static readonly Property<bool> QualityConfirmProperty = P<ItemElectronics>.Register(e => e.QualityConfirm);
        /// <summary>
        /// 启用
        /// </summary>
        [Label("启用")]
        public static readonly Property<bool> IsUseSolderPasteProperty = P<ItemElectronics>.Register(e => e.IsUseSolderPaste);
        /// <summary>
        /// 启用回温时长下限
        /// </summary>
        [Label("启用回温时长下限")]
        public static readonly Property<bool> IsUseWarmingHourProperty = P<ItemElectronics>.Register(e => e.IsUseWarmingHour);
        /// <summary>
        /// 回温时长下限(H)
        /// </summary>
        [Label("回温时长下限(H)")]
[MinValue(0)]
        public static readonly Property<decimal?> WarmingHourLowLimitProperty = P<ItemElectronics>.Register(e => e.WarmingHourLowLimit);
        /// <summary>
        /// 回温后放置寿命(H)
        /// </summary>
        [Label("回温后放置寿命(H)")]
[MinValue(0)]
        public static readonly Property<decimal?> WarmingStayHourProperty = P<ItemElectronics>.Register(e => e.WarmingStayHour);
        /// <summary>
        /// 可回温次数上限
        /// </summary>
        [Label("可回温次数上限")]
[MinValue(1)]
        public static readonly Property<int?> WarmingCountUpLimitProperty = P<ItemElectronics>.Register(e => e.WarmingCountUpLimit);
        /// <summary>
        /// 启用搅拌后放置寿命
        /// </summary>
        [Label("启用搅拌后放置寿命")]
        public static readonly Property<bool> IsUseMixStayHourProperty = P<ItemElectronics>.Register(e => e.IsUseMixStayHour);
        /// <summary>
        /// 搅拌后放置寿命(H)
        /// </summary>
        [Label("搅拌后放置寿命(H)")]
[MinValue(0)]
        public static readonly Property<decimal?> MixStayHourProperty = P<ItemElectronics>.Register(e => e.MixStayHour);
        /// <summary>
        /// 启用PAS
        /// </summary>
        [Label("启用PAS")]
        public static readonly Property<bool> IsUsePASProperty = P<ItemElectronics>.Register(e => e.IsUsePAS);
        /// <summary>
        /// 粘度标准下限(Pa.s)
        /// </summary>
        [Label("粘度标准(Pa.s)")]
[MinValue(0)]
        public static readonly Property<decimal?> PASLowLimitProperty = P<ItemElectronics>.Register(e => e.PASLowLimit);
        /// <summary>
        /// 粘度标准(Pa.s)上限
        /// </summary>
        [Label("粘度标准(Pa.s)上限")]
[MinValue(0)]
        public static readonly Property<decimal?> PASUpLimitProperty = P<ItemElectronics>.Register(e => e.PASUpLimit);
        /// <summary>
        /// 启用静电敏等级
        /// </summary>
        [Label("启用静电敏等级")]
        public static readonly Property<bool> IsUseElecSenGradeProperty = P<ItemElectronics>.Register(e => e.IsUseElecSenGrade);
        /// <summary>
        /// 物料
        /// </summary>
        [NotDuplicate]
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ItemElectronics>.RegisterRefId(e => e.ItemId, ReferenceType.Strong);
        /// <summary>
        /// Registers the navigation to the item against ItemIdProperty, so the Item entity and the
        /// ItemId number describe the same link. ItemIdProperty is a strong reference and carries
        /// NotDuplicate, so the same item is not meant to appear on two of these records.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Items.Item> IWarmingroperty = P<ItemElectronics>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 静电敏感等级
        /// </summary>
        [Label("静电敏感等级")]
        public static readonly Property<ElecSenGradeType?> ElecSenGradeTypeProperty = P<ItemElectronics>.Register(e => e.ElecSenGradeType);
        /// <summary>
        /// 湿敏等级
        /// </summary>
        [Label("湿敏等级")]
        public static readonly Property<HumSenGradeType?> HumSenGradeTypeProperty = P<ItemElectronics>.Register(e => e.HumSenGradeType);
        /// <summary>
        /// 允许多产线使用
        /// </summary>
        [Label("允许多产线使用")]
        public static readonly Property<bool> IsMoreProductLineProperty = P<ItemElectronics>.Register(e => e.IsMoreProductLine);
        /// <summary>
        /// 收货验证MPN
        /// </summary>
        [Label("收货验证MPN")]
        public static readonly Property<bool> IsUseMpnProperty = P<ItemElectronics>.Register(e => e.IsUseMpn);
        /// <summary>
        /// 拼版数
        /// </summary>
        [Label("拼版数")]
        public static readonly Property<int> PanelQtyProperty = P<ItemElectronics>.Register(e => e.PanelQty);
        /// <summary>
        /// 启用
        /// </summary>
        public static readonly Property<bool> IsOpenStayHourProperty = P<ItemElectronics>.Register(e => e.IsOpenStayHour);
        /// <summary>
        /// 开封后放置寿命(H)
        /// </summary>
        [Label("开封后放置寿命(H)")]
        public static readonly Property<decimal?> OpenStayHourProperty = P<ItemElectronics>.Register(e => e.OpenStayHour);
        /// <summary>
        /// 默认开封操作
        /// </summary>
        [Label("默认开封操作")]
        public static readonly Property<OpenOperateType> DefaultOpenProperty = P<ItemElectronics>.Register(e => e.DefaultOpen);
        /// <summary>
        /// 开封时间累计
        /// </summary>
        [Label("开封时间累计")]
        public static readonly Property<bool> IsSumOpenHourProperty = P<ItemElectronics>.Register(e => e.IsSumOpenHour);
        /// <summary>
        /// 回温时长下限(H)
        /// </summary>
        [Label("回温时长下限(H)")]
        public static readonly Property<string> WarmingHourLowLimitExtProperty = P<ItemElectronics>.Register(e => e.WarmingHourLowLimitExt);
        /// <summary>
        /// 搅拌后放置寿命(H)
        /// </summary>
        [Label("搅拌后放置寿命(H)")]
        public static readonly Property<string> MixStayHourExtProperty = P<ItemElectronics>.Register(e => e.MixStayHourExt);
        /// <summary>
        /// 开封后放置寿命(H)
        /// </summary>
        [Label("开封后放置寿命(H)")]
        public static readonly Property<string> OpenStayHourExtProperty = P<ItemElectronics>.Register(e => e.OpenStayHourExt);
        /// <summary>
        /// 粘度标准(Pa.s)
        /// </summary>
        [Label("粘度标准(Pa.s)")]
        public static readonly Property<string> PasExtProperty = P<ItemElectronics>.Register(e => e.PasExt);
        /// <summary>
        /// 属性名
        /// </summary>
        [Label("属性名")]
        public static readonly Property<string> ElecSenExtProperty = P<ItemElectronics>.Register(e => e.ElecSenExt);
        /// <summary>
        /// 启用
        /// </summary>
        public bool IsUseMSD
        {
          // Each getter and setter here follows the same pattern: the static Property is the key
          // into the base class's store, and no backing field exists. This class never ties the
          // IsUse flags to their dependent values, so a limit can be set while its flag is false
          // and the reverse.
          get { return GetProperty(IsUseMSDProperty); }
          set { SetProperty(IsUseMSDProperty, value); }
        }

        /// <summary>
        /// MSD厚度（mm）
        /// </summary>
        public decimal? MSDThickness
        {
          // MSDThickness is nullable, and null means no thickness is recorded. The MinValue(0)
          // bound sits on the registration, not in this setter, so the setter itself passes any
          // value through.
          get { return GetProperty(MSDThicknessProperty); }
          set { this.SetProperty(MSDThicknessProperty, value); }
        }

        /// <summary>
        /// 可暴露时间预警(H)
        /// </summary>
        public int? FloorLifeWarning
        {
          // FloorLifeWarning is a whole number of hours. Unlike the decimal hour fields, its
          // registration carries no MinValue attribute.
          get { return GetProperty(FloorLifeWarningProperty); }
          set { this.SetProperty(FloorLifeWarningProperty, value); }
        }

        /// <summary>
        /// 品质确认
        /// </summary>
        public bool QualityConfirm
        {
          get { return GetProperty(QualityConfirmProperty); }
          set { SetProperty(QualityConfirmProperty, value); }
        }

        /// <summary>
        /// 启用
        /// </summary>
        public bool IsUseSolderPaste
        {
          get { return GetProperty(IsUseSolderPasteProperty); }
          set { SetProperty(IsUseSolderPasteProperty, value); }
        }

        /// <summary>
        /// 启用回温时长下限
        /// </summary>
        public bool IsUseWarmingHour
        {
          // IsUseWarmingHour is the switch for WarmingHourLowLimit; the two are stored
          // independently.
          get { return GetProperty(IsUseWarmingHourProperty); }
          set { SetProperty(IsUseWarmingHourProperty, value); }
        }

        /// <summary>
        /// 回温时长下限(H)
        /// </summary>
        public decimal? WarmingHourLowLimit
        {
          // WarmingHourLowLimit is the numeric, stored value. It has a string counterpart,
          // WarmingHourLowLimitExt, which is held on the object only.
          get { return GetProperty(WarmingHourLowLimitProperty); }
          set { this.SetProperty(WarmingHourLowLimitProperty, value); }
        }

        /// <summary>
        /// 回温后放置寿命(H)
        /// </summary>
        public decimal? WarmingStayHour
        {
          // WarmingStayHour has MinValue(0), so an allowed value of 0 hours is distinct from null,
          // which means not set.
          get { return GetProperty(WarmingStayHourProperty); }
          set { this.SetProperty(WarmingStayHourProperty, value); }
        }

        /// <summary>
        /// 可回温次数上限
        /// </summary>
        public int? WarmingCountUpLimit
        {
          // WarmingCountUpLimit is the only limit registered with MinValue(1); a count of 0 falls
          // outside its bound, while the hour fields accept 0.
          get { return GetProperty(WarmingCountUpLimitProperty); }
          set { this.SetProperty(WarmingCountUpLimitProperty, value); }
        }

        /// <summary>
        /// 启用搅拌后放置寿命
        /// </summary>
        public bool IsUseMixStayHour
        {
          get { return GetProperty(IsUseMixStayHourProperty); }
          set { SetProperty(IsUseMixStayHourProperty, value); }
        }

        /// <summary>
        /// 搅拌后放置寿命(H)
        /// </summary>
        public decimal? MixStayHour
        {
          // MixStayHour is paired with IsUseMixStayHour as its switch and with MixStayHourExt as
          // its unstored string form.
          get { return GetProperty(MixStayHourProperty); }
          set { this.SetProperty(MixStayHourProperty, value); }
        }

        /// <summary>
        /// 启用PAS
        /// </summary>
        public bool IsUsePAS
        {
          get { return GetProperty(IsUsePASProperty); }
          set { SetProperty(IsUsePASProperty, value); }
        }

        /// <summary>
        /// 粘度标准下限(Pa.s)
        /// </summary>
        public decimal? PASLowLimit
        {
          // PASLowLimit and PASUpLimit are each bounded at 0 on their own. Nothing in this class
          // checks that the low limit is at or below the upper limit; for example, 5 and 3 are
          // both accepted here.
          get { return GetProperty(PASLowLimitProperty); }
          set { this.SetProperty(PASLowLimitProperty, value); }
        }

        /// <summary>
        /// 粘度标准(Pa.s)上限
        /// </summary>
        public decimal? PASUpLimit
        {
          get { return GetProperty(PASUpLimitProperty); }
          set { this.SetProperty(PASUpLimitProperty, value); }
        }

        /// <summary>
        /// 启用静电敏等级
        /// </summary>
        public bool IsUseElecSenGrade
        {
          // IsUseElecSenGrade is stored separately from ElecSenGradeType, so the grade keeps its
          // value when the flag is cleared.
          get { return GetProperty(IsUseElecSenGradeProperty); }
          set { SetProperty(IsUseElecSenGradeProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
          // The reference id from GetRefId is cast to double on read. The setter hands the double
          // back to SetRefId, so ItemId and Item stay two views of one stored link.
          get { return (double)GetRefId(ItemIdProperty); }
          set { SetRefId(ItemIdProperty, (double)value); }
        }
        /// <summary>
        /// Item has no summary of its own and reads and writes through IWarmingroperty, the
        /// reference registered against ItemIdProperty.
        /// </summary>
        public CYVIVO.Items.Item Item
        {
            // Reading Item goes through the reference property bound to ItemIdProperty, so the
            // entity it returns follows whatever ItemId currently holds.
            get { return GetRefEntity(IWarmingroperty); }
            set { SetRefEntity(IWarmingroperty, value); }
        }

        /// <summary>
        /// 静电敏感等级
        /// </summary>
        public ElecSenGradeType? ElecSenGradeType
        {
          // The nullable grade enums use null for no grade chosen, so an unset grade cannot be
          // mistaken for the enum's first member.
          get { return GetProperty(ElecSenGradeTypeProperty); }
          set { this.SetProperty(ElecSenGradeTypeProperty, value); }
        }

        /// <summary>
        /// 湿敏等级
        /// </summary>
        public HumSenGradeType? HumSenGradeType
        {
          get { return GetProperty(HumSenGradeTypeProperty); }
          set { this.SetProperty(HumSenGradeTypeProperty, value); }
        }

        /// <summary>
        /// 允许多产线使用
        /// </summary>
        public bool IsMoreProductLine
        {
          get { return GetProperty(IsMoreProductLineProperty); }
          set { SetProperty(IsMoreProductLineProperty, value); }
        }

        /// <summary>
        /// 收货验证MPN
        /// </summary>
        public bool IsUseMpn
        {
          // IsUseMpn is a plain boolean. The receiving check it names is not performed anywhere in
          // this class.
          get { return GetProperty(IsUseMpnProperty); }
          set { SetProperty(IsUseMpnProperty, value); }
        }

        /// <summary>
        /// 拼版数
        /// </summary>
        public int PanelQty
        {
          // PanelQty gets its default of 1 from the constructor, and its registration has no lower
          // bound.
          get { return GetProperty(PanelQtyProperty); }
          set { this.SetProperty(PanelQtyProperty, value); }
        }

        /// <summary>
        /// 启用
        /// </summary>
        public bool IsOpenStayHour
        {
          // IsOpenStayHour switches OpenStayHour. Unlike most registrations, its registration
          // carries no Label attribute.
          get { return GetProperty(IsOpenStayHourProperty); }
          set { SetProperty(IsOpenStayHourProperty, value); }
        }

        /// <summary>
        /// 开封后放置寿命(H)
        /// </summary>
        public decimal? OpenStayHour
        {
          // OpenStayHour has no MinValue attribute, unlike the other hour fields in this class.
          get { return GetProperty(OpenStayHourProperty); }
          set { this.SetProperty(OpenStayHourProperty, value); }
        }

        /// <summary>
        /// 默认开封操作
        /// </summary>
        public OpenOperateType DefaultOpen
        {
          // DefaultOpen is a non-nullable enum, so it always holds some OpenOperateType member and
          // has no unset state.
          get { return GetProperty(DefaultOpenProperty); }
          set { this.SetProperty(DefaultOpenProperty, value); }
        }

        /// <summary>
        /// 开封时间累计
        /// </summary>
        public bool IsSumOpenHour
        {
          // IsSumOpenHour is a plain boolean. No accumulation of opened time happens in this
          // class.
          get { return GetProperty(IsSumOpenHourProperty); }
          set { SetProperty(IsSumOpenHourProperty, value); }
        }

        /// <summary>
        /// 回温时长下限(H)
        /// </summary>
        public string WarmingHourLowLimitExt
        {
          // WarmingHourLowLimitExt and the other Ext strings are marked DontMapColumn in
          // ItemElectronicsConfig. They are not written to or read from ITEM_ELECTRONICS, so after
          // a reload they hold only what code sets on the object.
          get { return GetProperty(WarmingHourLowLimitExtProperty); }
          set { this.SetProperty(WarmingHourLowLimitExtProperty, value); }
        }

        /// <summary>
        /// 搅拌后放置寿命(H)
        /// </summary>
        public string MixStayHourExt
        {
          // MixStayHourExt is the unstored string companion to MixStayHour.
          get { return GetProperty(MixStayHourExtProperty); }
          set { this.SetProperty(MixStayHourExtProperty, value); }
        }

        /// <summary>
        /// 开封后放置寿命(H)
        /// </summary>
        public string OpenStayHourExt
        {
          // OpenStayHourExt is the unstored string companion to OpenStayHour.
          get { return GetProperty(OpenStayHourExtProperty); }
          set { this.SetProperty(OpenStayHourExtProperty, value); }
        }

        /// <summary>
        /// 粘度标准(Pa.s)
        /// </summary>
        public string PasExt
        {
          // PasExt is one string for the viscosity standard, beside the two stored decimal limits.
          // It is not persisted.
          get { return GetProperty(PasExtProperty); }
          set { this.SetProperty(PasExtProperty, value); }
        }

        /// <summary>
        /// 属性名
        /// </summary>
        public string ElecSenExt
        {
          // ElecSenExt is unstored like the other Ext strings, and sits beside the stored
          // ElecSenGradeType.
          get { return GetProperty(ElecSenExtProperty); }
          set { this.SetProperty(ElecSenExtProperty, value); }
        }
  #endregion

   }

  #endregion Entity<ItemElectronics>
}
