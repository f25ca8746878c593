/*
 * Models an equipment machine configuration record, linked to an equipment account by a double id
 * and mapped to table EMS_MACHINE_CONFIG. Each attribute is a static descriptor registered through
 * P<MachineConfig>, and its instance property reads and writes through GetProperty and
 * SetProperty, so all state lives in the entity's property store. A read-only ConfigurationType
 * view property is projected from the referenced equipment account, and
 * MachineConfigController.GetData loads it when it queries by account id. MachineConfigConfig
 * supplies the table mapping, and a set of settable static code strings sits beside the persisted
 * properties.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using System;
using System.ComponentModel.DataAnnotations;

namespace CYVIVO.Equipments.EquipAccounts
{
    [Serializable]
    [RootEntity]
    [Label("配置说明")]
    public class MachineConfig : DataEntity
    {
        /// <summary>
        /// These settable static code strings are shared across the process, so assigning one
        /// changes it for every reader. Several are upper-snake forms of instance property names,
        /// such as Host_Screw "HOST_SCREW" beside HostScrew. Water_Tank holds "COLD_WATER_TANK",
        /// and Water_Tank_Size, Roll and Ovens_Type have no same-named instance property.
        /// </summary>
        public static string Host_Screw { get; set; } = "HOST_SCREW";//主机螺杆
        public static string Water_Tank { get; set; } = "COLD_WATER_TANK";//冷水箱
        public static string Water_Tank_Size { get; set; } = "WATER_TANK_SIZE";//水箱尺寸
        public static string Wind_Knife { get; set; } = "WIND_KNIFE";//风刀
        public static string Roll { get; set; } = "ROLL";//辊类
        public static string Ovens_Type { get; set; } = "OVENS_TYPE";//烘箱类型
        public static string Filter_Width { get; set; } = "FILTER_WIDTH";//滤网宽度
        public static string Line_Spacing { get; set; } = "LINE_SPACING";//行距
        public static string Machine_Needle_Type { get; set; } = "MACHINE_NEEDLE_TYPE"; //机针类型
        public static string High_Grass_Range { get; set; } = "HIGH_GRASS_RANGE";//草高范围
        public static string Pitch_Needle { get; set; } = "PITCH_NEEDLE";//织距
        public static string Mixed_Weave { get; set; } = "MIXED_WEAVE";//是否可混织
        public static string Walking_Needle_Type { get; set; } = "WALKING_NEEDLE_TYPE";//走针形状
        public static string Back_Glue_Way { get; set; } = "BACK_GLUE_WAY";//背胶方式

        #region 设备台账
        /// <summary>
        /// Foreign key to the owning equipment account, registered as a Normal reference. The id is
        /// a double, so GetData in the controller filters by exact double equality, and the getter
        /// casts the stored ref id back to double.
        /// </summary>
        [Label("设备台账")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<MachineConfig>.RegisterRefId(e => e.EquipAccountId, ReferenceType.Normal);
        public double EquipAccountId
        {
            get { return (double)GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// Navigation to the equipment account, registered against EquipAccountIdProperty so the
        /// entity reference and the id above describe the same link; the ConfigurationType view
        /// property is projected through it.
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<MachineConfig>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);
        public EquipAccount EquipAccount
        {
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }
        #endregion


        /// <summary>
        /// A read-only view property: its value comes from the path EquipAccount.ConfigurationType
        /// given to RegisterView, not from a field of this entity, and it has no setter. GetData
        /// requests LoadWithViewProperty for exactly this kind of projected value.
        /// </summary>
        [Label("ConfigurationType")]
        public static readonly Property<ConfigurationType> ConfigurationTypeProperty =
            P<MachineConfig>.RegisterView(e => e.ConfigurationType, p => p.EquipAccount.ConfigurationType);
        public ConfigurationType ConfigurationType
        {
            get { return GetProperty(ConfigurationTypeProperty); }
        }


        /// <summary>
        /// Free-text fields such as this one are plain strings with no length or format rule in
        /// this class, and null is their unset state.
        /// </summary>
        [Label("主机螺杆")]
        public static readonly Property<string> HostScrewProperty = P<MachineConfig>.Register(e => e.HostScrew);
        public string HostScrew
        {
            get { return GetProperty(HostScrewProperty); }
            set { SetProperty(HostScrewProperty, value); }
        }

        /// <summary>
        /// The only decimal field; because it is nullable, a missing diameter stays null and is
        /// never read as 0.
        /// </summary>
        [Label("螺杆直径")]
        public static readonly Property<decimal?> ScrewDiameterProperty = P<MachineConfig>.Register(e => e.ScrewDiameter);
        public decimal? ScrewDiameter
        {
            get { return GetProperty(ScrewDiameterProperty); }
            set { SetProperty(ScrewDiameterProperty, value); }
        }

        [Label("冷水箱")]
        public static readonly Property<string> ColdWaterTankProperty = P<MachineConfig>.Register(e => e.ColdWaterTank);
        public string ColdWaterTank
        {
            get { return GetProperty(ColdWaterTankProperty); }
            set { SetProperty(ColdWaterTankProperty, value); }
        }

        /// <summary>
        /// The draft tank is described in text, while the draft squeeze roll that follows is a
        /// ConfiguredStatus value; nothing here ties the two together.
        /// </summary>
        [Label("牵伸水箱")]
        public static readonly Property<string> DraftWaterTankProperty = P<MachineConfig>.Register(e => e.DraftWaterTank);
        public string DraftWaterTank
        {
            get { return GetProperty(DraftWaterTankProperty); }
            set { SetProperty(DraftWaterTankProperty, value); }
        }

        /// <summary>
        /// ConfiguredStatus? fields hold a member of that enum, and being nullable they keep an
        /// unset state apart from every enum member.
        /// </summary>
        [Label("牵伸挤水辊")]
        public static readonly Property<ConfiguredStatus?> DraftSqueezeRollProperty = P<MachineConfig>.Register(e => e.DraftSqueezeRoll);
        public ConfiguredStatus? DraftSqueezeRoll
        {
            get { return GetProperty(DraftSqueezeRollProperty); }
            set { SetProperty(DraftSqueezeRollProperty, value); }
        }

        /// <summary>
        /// Like the draft pair above, the shaped water tank is text and the squeeze roll after it
        /// is a status, and the two are set independently.
        /// </summary>
        [Label("定型水箱")]
        public static readonly Property<string> ShapedWaterTankProperty = P<MachineConfig>.Register(e => e.ShapedWaterTank);
        public string ShapedWaterTank
        {
            get { return GetProperty(ShapedWaterTankProperty); }
            set { SetProperty(ShapedWaterTankProperty, value); }
        }

        [Label("挤水辊")]
        public static readonly Property<ConfiguredStatus?> SqueezeRollProperty = P<MachineConfig>.Register(e => e.SqueezeRoll);
        public ConfiguredStatus? SqueezeRoll
        {
            get { return GetProperty(SqueezeRollProperty); }
            set { SetProperty(SqueezeRollProperty, value); }
        }

        /// <summary>
        /// Its name matches the Wind_Knife code string "WIND_KNIFE" declared above.
        /// </summary>
        [Label("风刀")]
        public static readonly Property<string> WindKnifeProperty = P<MachineConfig>.Register(e => e.WindKnife);
        public string WindKnife
        {
            get { return GetProperty(WindKnifeProperty); }
            set { SetProperty(WindKnifeProperty, value); }
        }

        [Label("打水机")]
        public static readonly Property<ConfiguredStatus?> WaterDispenserProperty = P<MachineConfig>.Register(e => e.WaterDispenser);
        public ConfiguredStatus? WaterDispenser
        {
            get { return GetProperty(WaterDispenserProperty); }
            set { SetProperty(WaterDispenserProperty, value); }
        }

        [Label("热辊")]
        public static readonly Property<string> HotRollProperty = P<MachineConfig>.Register(e => e.HotRoll);
        public string HotRoll
        {
            get { return GetProperty(HotRollProperty); }
            set { SetProperty(HotRollProperty, value); }
        }

        /// <summary>
        /// Textual oven description; the number of sections is kept separately in the integer
        /// OvenSection, and the two are not cross-checked.
        /// </summary>
        [Label("烘箱")]
        public static readonly Property<string> OvensProperty = P<MachineConfig>.Register(e => e.Ovens);
        public string Ovens
        {
            get { return GetProperty(OvensProperty); }
            set { SetProperty(OvensProperty, value); }
        }

        [Label("涂油机")]
        public static readonly Property<ConfiguredStatus?> OilingMachineProperty = P<MachineConfig>.Register(e => e.OilingMachine);
        public ConfiguredStatus? OilingMachine
        {
            get { return GetProperty(OilingMachineProperty); }
            set { SetProperty(OilingMachineProperty, value); }
        }

        /// <summary>
        /// Kept as a string even though it is a width, so units or ranges are stored verbatim and
        /// no numeric comparison is possible at this level.
        /// </summary>
        [Label("滤网宽度")]
        public static readonly Property<string> FilterWidthProperty = P<MachineConfig>.Register(e => e.FilterWidth);
        public string FilterWidth
        {
            get { return GetProperty(FilterWidthProperty); }
            set { SetProperty(FilterWidthProperty, value); }
        }

        [Label("牵引辊")]
        public static readonly Property<string> TractionRollProperty = P<MachineConfig>.Register(e => e.TractionRoll);
        public string TractionRoll
        {
            get { return GetProperty(TractionRollProperty); }
            set { SetProperty(TractionRollProperty, value); }
        }

        /// <summary>
        /// A status value, unlike ColdWaterTank, which is free text; the property name HoWaterTank
        /// is the one used by the accessors and the descriptor.
        /// </summary>
        [Label("热水箱")]
        public static readonly Property<ConfiguredStatus?> HoWaterTankProperty = P<MachineConfig>.Register(e => e.HoWaterTank);
        public ConfiguredStatus? HoWaterTank
        {
            get { return GetProperty(HoWaterTankProperty); }
            set { SetProperty(HoWaterTankProperty, value); }
        }

        [Label("牵伸")]
        public static readonly Property<string> StretchProperty = P<MachineConfig>.Register(e => e.Stretch);
        public string Stretch
        {
            get { return GetProperty(StretchProperty); }
            set { SetProperty(StretchProperty, value); }
        }

        /// <summary>
        /// A count of deformation heads or winding spindles, per its label, separate from Spindles
        /// below. Both are nullable ints with no range check here, so zero or negative counts are
        /// accepted.
        /// </summary>
        [Label("变形头/收卷锭数")]
        public static readonly Property<int?> DeformationHeadProperty = P<MachineConfig>.Register(e => e.DeformationHead);
        public int? DeformationHead
        {
            get { return GetProperty(DeformationHeadProperty); }
            set { SetProperty(DeformationHeadProperty, value); }
        }

        [Label("锭数")]
        public static readonly Property<int?> SpindlesProperty = P<MachineConfig>.Register(e => e.Spindles);
        public int? Spindles
        {
            get { return GetProperty(SpindlesProperty); }
            set { SetProperty(SpindlesProperty, value); }
        }

        /// <summary>
        /// This field and the next three share names with the code strings Line_Spacing,
        /// Machine_Needle_Type, High_Grass_Range and Pitch_Needle.
        /// </summary>
        [Label("行距")]
        public static readonly Property<string> LineSpacingProperty = P<MachineConfig>.Register(e => e.LineSpacing);
        public string LineSpacing
        {
            get { return GetProperty(LineSpacingProperty); }
            set { SetProperty(LineSpacingProperty, value); }
        }

        [Label("机针类型")]
        public static readonly Property<string> MachineNeedleTypeProperty = P<MachineConfig>.Register(e => e.MachineNeedleType);
        public string MachineNeedleType
        {
            get { return GetProperty(MachineNeedleTypeProperty); }
            set { SetProperty(MachineNeedleTypeProperty, value); }
        }

        [Label("草高范围")]
        public static readonly Property<string> HighGrassRangeProperty = P<MachineConfig>.Register(e => e.HighGrassRange);
        public string HighGrassRange
        {
            get { return GetProperty(HighGrassRangeProperty); }
            set { SetProperty(HighGrassRangeProperty, value); }
        }

        /// <summary>
        /// The label gives the unit as needles per 10 cm, but the value is free text, so "40" and
        /// "40/10cm" are both stored as they are.
        /// </summary>
        [Label("织距 针/10cm")]
        public static readonly Property<string> PitchNeedleProperty = P<MachineConfig>.Register(e => e.PitchNeedle);
        public string PitchNeedle
        {
            get { return GetProperty(PitchNeedleProperty); }
            set { SetProperty(PitchNeedleProperty, value); }
        }

        /// <summary>
        /// Integer DTEX limit; it is nullable and has no bound in this class.
        /// </summary>
        [Label("DTEX极限值")]
        public static readonly Property<int?> DtexProperty = P<MachineConfig>.Register(e => e.Dtex);
        public int? Dtex
        {
            get { return GetProperty(DtexProperty); }
            set { SetProperty(DtexProperty, value); }
        }

        /// <summary>
        /// Stored as a string although its label asks a yes-or-no question, so whatever spelling a
        /// caller writes is kept.
        /// </summary>
        [Label("是否可混织")]
        public static readonly Property<string> MixedWeaveProperty = P<MachineConfig>.Register(e => e.MixedWeave);
        public string MixedWeave
        {
            get { return GetProperty(MixedWeaveProperty); }
            set { SetProperty(MixedWeaveProperty, value); }
        }

        /// <summary>
        /// Limit speed in revolutions per minute, per the label; as an int? it cannot hold
        /// fractional rpm.
        /// </summary>
        [Label("极限转速(转/分钟)")]
        public static readonly Property<int?> MaxSpeedProperty = P<MachineConfig>.Register(e => e.MaxSpeed);
        public int? MaxSpeed
        {
            get { return GetProperty(MaxSpeedProperty); }
            set { SetProperty(MaxSpeedProperty, value); }
        }

        [Label("走针形状")]
        public static readonly Property<string> WalkingNeedleTypeProperty = P<MachineConfig>.Register(e => e.WalkingNeedleType);
        public string WalkingNeedleType
        {
            get { return GetProperty(WalkingNeedleTypeProperty); }
            set { SetProperty(WalkingNeedleTypeProperty, value); }
        }

        [Label("背胶方式")]
        public static readonly Property<string> BackGlueWayProperty = P<MachineConfig>.Register(e => e.BackGlueWay);
        public string BackGlueWay
        {
            get { return GetProperty(BackGlueWayProperty); }
            set { SetProperty(BackGlueWayProperty, value); }
        }

        /// <summary>
        /// This status and the four after it, PuBackGlue, InkjetPrinter, Shearing and the tumbler
        /// itself, use the same ConfiguredStatus? pattern as the roll and machine fields above.
        /// </summary>
        [Label("翻毯机")]
        public static readonly Property<ConfiguredStatus?> CarpetTumblerProperty = P<MachineConfig>.Register(e => e.CarpetTumbler);
        public ConfiguredStatus? CarpetTumbler
        {
            get { return GetProperty(CarpetTumblerProperty); }
            set { SetProperty(CarpetTumblerProperty, value); }
        }

        [Label("PU背胶")]
        public static readonly Property<ConfiguredStatus?> PuBackGlueProperty = P<MachineConfig>.Register(e => e.PuBackGlue);
        public ConfiguredStatus? PuBackGlue
        {
            get { return GetProperty(PuBackGlueProperty); }
            set { SetProperty(PuBackGlueProperty, value); }
        }

        /// <summary>
        /// The number of oven sections, kept apart from the textual Ovens value; it is null when
        /// unset.
        /// </summary>
        [Label("烘箱节数")]
        public static readonly Property<int?> OvenSectionProperty = P<MachineConfig>.Register(e => e.OvenSection);
        public int? OvenSection
        {
            get { return GetProperty(OvenSectionProperty); }
            set { SetProperty(OvenSectionProperty, value); }
        }

        [Label("喷码机")]
        public static readonly Property<ConfiguredStatus?> InkjetPrinterProperty = P<MachineConfig>.Register(e => e.InkjetPrinter);
        public ConfiguredStatus? InkjetPrinter
        {
            get { return GetProperty(InkjetPrinterProperty); }
            set { SetProperty(InkjetPrinterProperty, value); }
        }

        [Label("剪毛机")]
        public static readonly Property<ConfiguredStatus?> ShearingProperty = P<MachineConfig>.Register(e => e.Shearing);
        public ConfiguredStatus? Shearing
        {
            get { return GetProperty(ShearingProperty); }
            set { SetProperty(ShearingProperty, value); }
        }
    }

    /// <summary>
    /// Mapping metadata for MachineConfig: it maps the entity to table EMS_MACHINE_CONFIG and,
    /// through MapAllProperties, includes every registered property, so a property added above is
    /// picked up without editing this method.
    /// </summary>
    internal class MachineConfigConfig : EntityConfig<MachineConfig>
    {

        protected override void ConfigMeta()
        {
            var table = this.Meta.MapTable("EMS_MACHINE_CONFIG").MapAllProperties();
            // Phantom support is enabled on the same Meta after the table mapping has been set up.
            EntityMetaPhantomExtension.EnablePhantoms(this.Meta);
        }
    }
}
