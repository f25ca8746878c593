/*
 * Lists the stock states as twelve labelled values spaced from 5 to 90, each followed by alias
 * names bound to the same number. Because an alias is the same constant, storing or comparing any
 * alias is identical to using its labelled value, and Enum.Parse accepts every alias name. The
 * reverse does not hold: Enum.ToString or Enum.GetName on a shared value may return any name bound
 * to it. Text read back from a value is therefore not a stable key. Only the labelled values carry
 * a Label attribute.
 */
using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Onhands
{
    /// <summary>
    /// 库存状态
    /// 各业务模块沿用了不同的叫法，别名与主值取同一个数值，存库与比较时等价。
    /// </summary>
    public enum OnhandState
    {
        /// <summary>
        /// 待检
        /// </summary>
        [Label("待检")]
        QualityInspection = 5,
        /// <summary>
        /// From here to the next labelled value, every name equals 5. A switch can list only one of
        /// them, because two case labels with the same constant do not compile.
        /// </summary>
        待检 = QualityInspection,
        待质检 = QualityInspection,
        Inspection = QualityInspection,
        IQC = QualityInspection,
        NotInspected = QualityInspection,
        UnChecked = QualityInspection,
        IsToBeProcessed = QualityInspection,
        WaitQcDeliver = QualityInspection,
        Uncommitted = QualityInspection,
        New = QualityInspection,
        UNQC = QualityInspection,
        ItemReturnInspection = QualityInspection,
        ValuableNonAllotable = QualityInspection,

        /// <summary>
        /// 合格（正常可用）
        /// </summary>
        [Label("合格")]
        Normal = 10,
        /// <summary>
        /// Every name from here to Disqualification equals 10, including the Chinese, short-code
        /// and upper-case spellings, so parsing any of them yields the same value as Normal.
        /// </summary>
        合格 = Normal,
        合格品 = Normal,
        Available = Normal,
        可用 = Normal,
        Qualified = Normal,
        Qualification = Normal,
        OK = Normal,
        Ok = Normal,
        Well = Normal,
        OnhandNormal = Normal,
        Nomarl = Normal,
        AvailableForUse = Normal,
        AvailableForSales = Normal,
        Usable = Normal,
        UseableStock = Normal,
        IqcComplete = Normal,
        Inspected = Normal,
        InStock = Normal,
        在库 = Normal,
        待用 = Normal,
        Free = Normal,
        POSTED = Normal,
        S1 = Normal,

        /// <summary>
        /// 不合格
        /// </summary>
        [Label("不合格")]
        Disqualification = 20,
        /// <summary>
        /// Each name here equals 20, the same value as Disqualification.
        /// </summary>
        不合格品 = Disqualification,
        NG = Disqualification,
        Bad = Disqualification,
        UnQuality = Disqualification,
        IsIncomingIQCReject = Disqualification,
        NotAvailable = Disqualification,
        BadGoods = Disqualification,

        /// <summary>
        /// 冻结
        /// </summary>
        [Label("冻结")]
        Frozen = 30,
        /// <summary>
        /// These six names all equal 30; QualityFrozen at 35 is a separate state, not an alias of
        /// Frozen.
        /// </summary>
        Freeze = Frozen,
        Locked = Frozen,
        Lock = Frozen,
        Blocked = Frozen,
        Disabled = Frozen,
        Suspended = Frozen,

        /// <summary>
        /// 质量冻结（待判定/隔离）
        /// </summary>
        [Label("质量冻结")]
        QualityFrozen = 35,
        Quarantine = QualityFrozen,
        QualityConcern = QualityFrozen,
        Analyse = QualityFrozen,
        Funnel = QualityFrozen,

        /// <summary>
        /// 待上架
        /// </summary>
        [Label("待上架")]
        PendingGrounding = 40,
        /// <summary>
        /// Both equal 40, so a value stored as Purchased compares equal to PendingGrounding.
        /// </summary>
        DeliverWaitPutAway = PendingGrounding,
        Purchased = PendingGrounding,

        /// <summary>
        /// 拣货中
        /// </summary>
        [Label("拣货中")]
        InPicking = 50,
        /// <summary>
        /// These three names equal 50, the same value as InPicking.
        /// </summary>
        ToPicking = InPicking,
        预约 = InPicking,
        PendingShipment = InPicking,

        /// <summary>
        /// 在途
        /// </summary>
        [Label("在途")]
        InTransit = 60,

        /// <summary>
        /// 待销毁
        /// </summary>
        [Label("待销毁")]
        PendingDestroy = 70,

        /// <summary>
        /// 呆滞
        /// </summary>
        [Label("呆滞")]
        Ssl = 80,

        /// <summary>
        /// 终检（046 的标签拆分把它与未检分开记品质状态）
        /// </summary>
        [Label("终检")]
        FQC = 85,

        /// <summary>
        /// 不合格待上架（046 的用托收货把不合格收货与正常待上架分开）
        /// </summary>
        [Label("不合格待上架")]
        NgWaitPutAway = 90,
    }
}
