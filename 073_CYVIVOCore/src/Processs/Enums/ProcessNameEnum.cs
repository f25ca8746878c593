/*
 * Lists the process kinds a Process record can name, each mapped to an int and most tagged with a
 * Label attribute holding display text. Non (-1), Other (10000) and every member from Tufting (0)
 * to Mesh (29) have explicit values. Every later member without an initializer takes the previous
 * value plus one. The names at the end reuse earlier values as alternate spellings. A few early
 * members also carry a Category attribute, LawnProcess or Grasssilk, which lets them be grouped
 * apart from the rest.
 */
using System.ComponentModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Processs.Enums
{
    /// <summary>
    /// Inserting a new name anywhere inside the implicit run shifts every member after it by one.
    /// Appending after 预干燥, before the alias block, leaves all existing values unchanged.
    /// </summary>
    public enum ProcessNameEnum
    {
        /// <summary>
        /// Non is the only negative value. A zero default for this enum type is Tufting, not Non.
        /// </summary>
        [Label("无")]
        Non = -1,
        #region 草皮
        /// <summary>
        ///其它
        /// </summary>
        [Category("LawnProcess")]
        [Label("其它")]
        Other = 10000,

        /// <summary>
        /// 簇绒
        /// </summary>
        [Label("簇绒")]
        [Category("LawnProcess")]
        Tufting = 0,

        /// <summary>
        /// 背胶
        /// </summary>
        [Label("背胶")]
        [Category("LawnProcess")]
        BackGlue = 1,

        /// <summary>
        /// 超市草
        /// </summary>
        [Label("超市草")]
        SupermarketGrass = 2,

        #endregion

        #region 草丝
        /// <summary>
        /// 拉丝
        /// </summary>
        [Label("拉丝")]
        [Category("Grasssilk")]
        WireDrawing = 3,

        /// <summary>
        /// 曲丝
        /// </summary>
        [Label("曲丝")]
        [Category("Grasssilk")]
        Winding = 4,

        /// <summary>
        /// 加捻
        /// </summary>
        [Label("加捻")]
        Twisting = 5,

        /// <summary>
        /// 环锭
        /// </summary>
        [Label("环锭")]
        [Category("Grasssilk")]
        RingSpinning = 6,

        /// <summary>
        /// KDK编织
        /// </summary>
        [Label("KDK编织")]
        [Category("Grasssilk")]
        KdkWeave = 7,
        #endregion

        /// <summary>
        /// KDK热处理
        /// </summary>
        [Label("KDK热处理")]
        HeatTreat = 8,

        /// <summary>
        /// 拌料
        /// </summary>
        [Label("拌料")]
        MixingMaterials = 9,

        /// <summary>
        /// 废丝造粒
        /// </summary>
        [Label("废丝造粒")]
        Granulation = 10,

        /// <summary>
        /// 色母
        /// </summary>
        [Label("色母")]
        ColorMaster = 11,

        /// <summary>
        /// P料
        /// </summary>
        [Label("P料")]
        PMaterial = 12,

        /// <summary>
        /// 色浆
        /// </summary>
        [Label("色浆")]
        ColorPaste = 13,

        /// <summary>
        /// 配胶
        /// </summary>
        [Label("配胶")]
        PlasticDistributor = 14,

        /// <summary>
        /// PRT底布撒粉
        /// </summary>
        [Label("PRT底布撒粉")]
        PRTBottom = 15,

        /// <summary>
        /// 包覆纱
        /// </summary>
        [Label("包覆纱")]
        WrappedSpun = 16,

        /// <summary>
        /// 母粒
        /// </summary>
        [Label("母粒")]
        Masterbatch = 17,

        /// <summary>
        /// 图案草
        /// </summary>
        [Label("图案草")]
        PatternGrass = 18,

        /// <summary>
        /// 二次热处理
        /// </summary>
        [Label("二次热处理")]
        SecondaryHeat = 19,

        /// <summary>
        /// 包装
        /// </summary>
        [Label("包装")]
        Pack = 20,

        /// <summary>
        /// 外卖草丝
        /// </summary>
        [Label("外卖草丝")]
        SaleOutGrass = 21,

        /// <summary>
        /// 业务要求返工
        /// </summary>
        [Label("业务要求返工")]
        BusinessRework = 22,

        /// <summary>
        /// 裁切
        /// </summary>
        [Label("裁切")]
        Cutting = 23,

        /// <summary>
        /// 装箱
        /// </summary>
        [Label("装箱")]
        Box = 24,

        /// <summary>
        /// 打卷/平铺
        /// </summary>
        [Label("打卷/平铺")]
        RollTile = 25,

        /// <summary>
        /// 淘宝草
        /// </summary>
        [Label("淘宝草")]
        TaobaoGrass = 26,
        /// <summary>
        /// 样品
        /// </summary>
        [Label("样品")]
        Sample = 27,
        /// <summary>
        /// 裁切/打卷
        /// </summary>
        [Label("裁切/打卷")]
        CuttingRoll = 28,
        /// <summary>
        /// 网丝
        /// </summary>
        [Label("网丝")]
        Mesh = 29,
		/// <summary>
		/// 切货
		/// </summary>
		[Label("切货")]
        切货,
		/// <summary>
		/// 开槽
		/// </summary>
		[Label("开槽")]
        开槽,
		/// <summary>
		/// 热压
		/// </summary>
		[Label("热压")]
        热压,
		/// <summary>
		/// 拼板
		/// </summary>
		[Label("拼板")]
        拼板,
		/// <summary>
		/// 折弯
		/// </summary>
		[Label("折弯")]
        折弯,
		/// <summary>
		/// 马达拆、装
		/// </summary>
		[Label("马达拆、装")]
        马达拆_装,
        /// <summary>
        /// Additive has no initializer, so the count runs on from Mesh = 29. 切货 is 30, 马达拆_装 is 35
        /// and Additive is 36.
        /// </summary>
        [Label("塑化剂")] Additive,
        Adhesive,
        AgingProcess,
        BackGlueMaterial,
        BackGluing,
        Baking,
        /// <summary>
        /// Bcd3 and Bcd4 carry labels, while Bcd5 and most English members in this run have no
        /// Label attribute at all, so any display built from Label finds nothing for them.
        /// </summary>
        [Label("Wilton织机(纺纱)")] Bcd3,
        [Label("高速织机(纺纱)")] Bcd4,
        Bcd5,
        BGGUN,
        Blending,
        BLK,
        BondingLawn,
        [Label("底喷PRT")] BottomModified,
        BQSXS,
        BQVP,
        BrushLmChipOneTime,
        CalenderForming,
        CaoHuaWeiGong,
        CapBackGlue,
        Card,
        [Label("铲花")] Chanhua,
        ChkGrassSilkIn,
        CIGARETTE_ROD_PREPARATION,
        CJ,
        Cleaning,
        Coloring,
        CURLING,
        Curve,
        Doubling,
        DrafttexturizingprocessG26,
        DrawTexturing,
        Dregs,
        ENTANGLE,
        [Label("二加机")] ErJia,
        Extrusion,
        FlatDraw,
        FlaxPrepare,
        Flock,
        FmPrLShen,
        Glue,
        [Label("胶背布")] GluedWat,
        [Label("点胶工序")] GluingProcess,
        GRASSSILK,
        GrasssilkColorMasterbatch,
        GrasssilkMasterbatch,
        GuideFurnaceProcess,
        HeJuBAK,
        HOT_WIRE_CUTTER,
        HuanSe,
        InkJetting,
        Jacketing,
        Jingchuan,
        JN,
        KDK,
        KDKHRH,
        LawnWorkShop,
        LWCJ,
        MachinedProcess,
        ManufacturingGuideProcess,
        MaterialInspectJHX,
        MaterialInspectXHX,
        MaterialPurchase,
        MaterialsStore,
        MISCELLANEOUS_SILK,
        MouldandFixture,
        MustItemMaterial,
        NewMade,
        /// <summary>
        /// None gets an implicit value of its own, so it never compares equal to Non (-1).
        /// </summary>
        None,
        P_Cool,
        P_ExtruderHead,
        P_ExtruderHeadPro,
        P_Oling,
        P_Twisting,
        PaperTube,
        Pattern,
        PenSe,
        PenSeBanDao,
        PET助剂调配,
        PlasticProcess,
        Polish,
        PreMaterial,
        Preparation,
        PreWork,
        PrLShen,
        [Label("混合料")] ProMixing,
        RacketFibers,
        RBD,
        Redrying,
        RepairProcess,
        RestAllList,
        RestGlue,
        RestRubberSideRecipe,
        ReworkWorkShop,
        ROLLING,
        SeQuanBAK,
        Silk,
        SilkCuting,
        SilkTwisting,
        SliceProcess,
        Sp,
        SpinG10,
        [Label("化纤后整")] 化纤后整,
        [Label("碎烟")] Broken,
        SPINNING,
        SpinningAndRolling,
        SpinningG1,
        StartingMaterial,
        /// <summary>
        /// SuperMarket is a separate member from SupermarketGrass (2) and has its own implicit
        /// value; the two are not aliases.
        /// </summary>
        [Label("成品草")] SuperMarket,
        Thrown,
        TuftedShop,
        Washing,
        [Label("织机")] Weave,
        Wire,
        WireProduct,
        WorkshopProcess,
        XCWXBWSTHX,
        [Label("一加机")] YiJia,
        [Label("丈花")] Zhanghua,
        [Label("上胶")] 上胶,
        [Label("丝车间线下检验_半成品")] 丝车间线下检验_半成品,
        [Label("优化溶纱")] 优化溶纱,
        [Label("切丝")] 切丝,
        [Label("原料上料")] 原料上料,
        [Label("原材料上料")] 原材料上料,
        [Label("后工序线上检验")] 后工序线上检验,
        [Label("后道")] 后道,
        [Label("小切")] 小切,
        [Label("手工绑带")] 手工绑带,
        [Label("机械绑带")] 机械绑带,
        [Label("染色缸丝")] 染色缸丝,
        [Label("油轮离心")] 油轮离心,
        [Label("溶后网格溶纱")] 溶后网格溶纱,
        [Label("溶纱")] 溶纱,
        [Label("滚筒离心")] 滚筒离心,
        [Label("班轮离心")] 班轮离心,
        [Label("秤丝折")] 秤丝折,
        [Label("秤丝折重点异常")] 秤丝折重点异常,
        [Label("纺丝工序")] 纺丝工序,
        [Label("线上检验")] 线上检验,
        [Label("经编")] 经编,
        [Label("绕丝工序")] 绕丝工序,
        [Label("色母上料")] 色母上料,
        [Label("钢带离心")] 钢带离心,
        [Label("静电炉")] 静电炉,
        /// <summary>
        /// Printing and the later PRINT are distinct members with distinct values. This differs
        /// from CUTTING, which is declared as an alias of Cutting.
        /// </summary>
        Printing,
        // 030 的生产通知单界面按这些名称区分工序
        AOI1, BoxW, ChGranule, CurvedBraiding, Fixture, MSC, MW, MeshWeaving, NA6, OIC, OIC2, PACKING, POY, Package, Plugin, PostClip,
        /// <summary>
        /// These names continue the implicit count, so each still gets a unique value. The run ends
        /// at 预干燥, well below Other's 10000.
        /// </summary>
        RawMIC, SMT, SP4, SQ, SubwareBaking, Tf, TwistingTms, ZTW, COATING, PRINT, Baozhuang, Hanfeng, Huanghua, Kouzhao,
        [Label("PRT后配胶")] PRT后配胶, [Label("临时会")] 临时会, [Label("加香投料")] 加香投料, [Label("单晶拉晶")] 单晶拉晶,
        [Label("合捻退捻卷绕")] 合捻退捻卷绕, [Label("后道合格判定")] 后道合格判定, [Label("喷丝")] 喷丝, [Label("打PRT")] 打PRT,
        [Label("打PU")] 打PU, [Label("投料")] 投料, [Label("捻丝卷绕")] 捻丝卷绕, [Label("接头丝")] 接头丝, [Label("接头丝PSF")] 接头丝PSF,
        [Label("早会")] 早会, [Label("格丝")] 格丝, [Label("格卡")] 格卡, [Label("格卡前转杯")] 格卡前转杯, [Label("波纹卷绕")] 波纹卷绕,
        [Label("生产准备")] 生产准备, [Label("称胶")] 称胶, [Label("细丝投料")] 细丝投料, [Label("预上油")] 预上油, [Label("预干燥")] 预干燥,
        /// <summary>
        /// From here every member is initialized from an earlier one and shares its value: Drawing
        /// equals WireDrawing (3) and RingProc equals RingSpinning (6). Enum.Parse on an alias
        /// returns the shared value. Turning such a value back into a name may give either
        /// spelling, because .NET does not specify which name it picks among duplicates.
        /// </summary>
        Drawing = WireDrawing, Curved = Winding, Tw = Twisting, TwistingProc = Twisting, KD = KdkWeave, RingProc = RingSpinning,
        /// <summary>
        /// 包装 aliases Pack (20), MixFead and MixingMtls both give MixingMaterials (9), and CUTTING
        /// gives Cutting (23).
        /// </summary>
        MixingMtls = MixingMaterials, MixFead = MixingMaterials, Patterngrass = PatternGrass, CUTTING = Cutting, 包装 = Pack,
        /// <summary>
        /// Backglue and GluePatrol both resolve to BackGlue (1), so a stored 1 means the same
        /// process whichever name set it.
        /// </summary>
        Backglue = BackGlue, GluePatrol = BackGlue,
        HeatTreatment = HeatTreat,
        /// <summary>
        /// HeatTreatment and KDK_HEAT_TREATMENT both equal HeatTreat (8), just as LS equals
        /// WireDrawing (3) and QS and QuSi equal Winding (4).
        /// </summary>
        KDK_HEAT_TREATMENT = HeatTreat,
        LS = WireDrawing,
        QS = Winding,
        QuSi = Winding,
        RING_SPINNING = RingSpinning,
        SpinningRing = RingSpinning,
        Twist = Twisting,
        TWISTING = Twisting,
        WIRE_DRAWING = WireDrawing,
        /// <summary>
        /// The Chinese names 图案草, 拉丝, 背胶, 簇绒 and 加捻 alias PatternGrass (18), WireDrawing (3),
        /// BackGlue (1), Tufting (0) and Twisting (5). They carry no Label of their own.
        /// </summary>
        图案草 = PatternGrass,
        拉丝 = WireDrawing,
        背胶 = BackGlue,
        簇绒 = Tufting,
        加捻 = Twisting
    }
}
