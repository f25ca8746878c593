using System;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionNotes.Enum
{
    /// <summary>
    /// 生产通知单状态枚举
    /// </summary>
    public enum ProdNoteState
    {
        /// <summary>
        /// 新建
        /// </summary>
        [Label("新建")]
        New = 0,

        /// <summary>
        /// 待工艺审核
        /// </summary>
        [Label("待工艺审核")]
        PendingReview = 1,

        /// <summary>
        /// 待下发（已审核未下发）
        /// </summary>
        [Label("待下发")]
        ToBeSend = 2,

        /// <summary>
        /// 已下发（已下发未生产）
        /// </summary>
        [Label("已下发")]
        Sended = 3,

        /// <summary>
        /// 生产中（生产未完工）
        /// </summary>
        [Label("生产中")]
        Producing = 4,

        /// <summary>
        /// 完工（已完工未关闭）
        /// </summary>
        [Label("完工")]
        Finish = 5,

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Close = 6,

        /// <summary>
        /// 暂停
        /// </summary>
        [Label("暂停")]
        Suspend = 7,

        /// <summary>
        /// 待生产维护
        /// </summary>
        [Label("待生产维护")]
        ToBeProd = 8,

        /// <summary>
        /// 待主管审核
        /// </summary>
        [Label("待主管审核")]
        ToBeAudit = 9,
        // 调用方使用的值
        Open = 10,
        // 030 的生产通知单界面使用的值
        [Label("生成档案")]
        GenerateArchive = 11,
        WaitReview = PendingReview,
        生产中 = Producing,
    }

    /// <summary>
    /// 生产通知单计划状态枚举
    /// </summary>
    public enum ProdNotePlanState
    {
        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 0,

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        Close = 1
    }

    /// <summary>
    /// 上料单明细状态枚举
    /// </summary>
    public enum PrepareItemState
    {
        /// <summary>
        /// 待备料
        /// </summary>
        [Label("待备料")]
        Wait = 0,

        /// <summary>
        /// 部分备料
        /// </summary>
        [Label("部分备料")]
        Part = 1,

        /// <summary>
        /// 已备料
        /// </summary>
        [Label("已备料")]
        Complete = 2
    }

    /// <summary>
    /// 走料情况枚举
    /// </summary>
    public enum OverdueFlag
    {
        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal = 0,


        /// <summary>
        /// 已超期
        /// </summary>
        [Label("已超期")]
        Overdued = 1,
        // 调用方使用的值
        No = Normal,
        Yes = Overdued,
    }


    /// <summary>
    /// 审核状态
    /// </summary>
    public enum ProdNoteAuditState
    {
        /// <summary>
        /// 未审核
        /// </summary>
        [Label("未审核")]
        NoAudit=0,

        /// <summary>
        /// 已审核
        /// </summary>
        [Label("已审核")]
        Audited=1
    }


    /// <summary>
    /// 卷材类型(流程卡类型)
    /// </summary>
    public enum FlowCardType
    {
        /// <summary>
        /// 拌料卷材
        /// </summary>
        [Label("拌料")]
        Mix = 0,

        /// <summary>
        /// 造粒卷材
        /// </summary>
        [Label("造粒")]
        Granulation = 1
    }


    /// <summary>
    /// 是否翻毯
    /// </summary>
    public enum FlipCarpetType
    {
        /// <summary>
        /// 不翻毯
        /// </summary>
        [Label("不翻毯")]
        NoFlip = 0,

        /// <summary>
        /// 翻毯
        /// </summary>
        [Label("翻毯")]
        Flip = 1
    }

    /// <summary>
    /// 上油类型
    /// </summary>
    public enum OilingType
    {
        /// <summary>
        /// 否
        /// </summary>
        [Label("否")]
        No = 0,

        /// <summary>
        /// B5
        /// </summary>
        [Label("B5")]
        B5 = 1,

        /// <summary>
        /// 纺丝油剂
        /// </summary>
        [Label("纺丝油剂")]
        Spinning = 2
    }

    /// <summary>
    ///排版要求：无、按样生产、库存配色、补拉丝
    /// </summary>
    public enum ColorMatchRequire
    {
        /// <summary>
        /// 无
        /// </summary>
        [Label("无")] No = 0,

        /// <summary>
        /// 按样生产
        /// </summary>
        [Label("按样生产")] AccordingSample = 1,

        /// <summary>
        /// 库存配色
        /// </summary>
        [Label("库存配色")] Inventory = 2,

        /// <summary>
        /// 补拉丝
        /// </summary>
        [Label("补拉丝")] Patching = 3
    }

    /// <summary>
    /// 网眼数
    /// </summary>
    public enum MeshCount
    {
        /// <summary>
        /// 120目
        /// </summary>
        [Label("120目")]
        FirstChannel = 0,

        /// <summary>
        /// 150目
        /// </summary>
        [Label("150目")]
        SecondChannel = 1,

        /// <summary>
        /// 180目
        /// </summary>
        [Label("180目")]
        ThirdChannel = 2
    }

    /// <summary>
    /// Values 0 to 3 follow the process order from cutting to packing; SupermarketGrass is a
    /// separate category, not a later step.
    /// </summary>
    public enum InspectProgress
    {
        /// <summary>
        /// 裁切
        /// </summary>
        [Label("裁切")]
        Cutting = 0,

        /// <summary>
        /// 卷/铺
        /// </summary>
        [Label("打卷/平铺")]
        RollTile = 1,

        /// <summary>
        /// 包装
        /// </summary>
        [Label("包装")]
        Package = 2,

        /// <summary>
        /// 装箱
        /// </summary>
        [Label("装箱")]
        Packing = 3,

        /// <summary>
        /// 超市草
        /// </summary>
        [Label("超市草")]
        SupermarketGrass = 4
    }

    /// <summary>
    /// 丝型：直丝、曲丝
    /// </summary>
    public enum BatchCurvature
    {
        /// <summary>
        /// 直丝
        /// </summary>
        
        [Label("直丝")]
        Flat = 0,
        /// <summary>
        /// 曲丝
        /// </summary>
        
        [Label("曲丝")]
        Curved = 1,
        // 调用方使用的值
        Circular = 2,
        CurledSilk = Curved,
        Straight = Flat,
        straightFiber = Flat,
    }
    /// <summary>
    /// 造粒备注：模头过滤网
    /// </summary>
    public enum MoldStrainer
    {
        /// <summary>
        /// 50目
        /// </summary>
        [Label("50目")]
        FiveStrainer = 0,

        /// <summary>
        /// 60目
        /// </summary>
        [Label("60目")]
        SixStrainer = 1,

        /// <summary>
        /// 80目
        /// </summary>
        
        [Label("80目")]
        EightStrainer = 2,

        /// <summary>
        /// 100目 
        /// </summary>
        
        [Label("100目")]
        TenStrainer = 3
    }

    /// <summary>
    /// 备注拌料、造粒单种类：PE白色回料(拌料)、PE拌料回料(Nature)、PE柠檬黄改软草丝回料	PE红色回料(拌料)、PE黄色回料(拌料)、
    /// PE蓝色回料(拌料)、PP拌料回料 (PP)	PE拌料回料、PNE拌料回料(PNE.GREEN,E)	MI搅拌回料
    /// </summary>
    public enum BackItemType
    {
        /// <summary>
        /// 无
        /// </summary>
        [Label("无")]
        No=0,

        /// <summary>
        /// PE白色回料(拌料)
        /// </summary>
        [Label("PE白色回料(拌料)")]
        PEW = 1,

        /// <summary>
        /// PE拌料回料(Nature)
        /// </summary>
        [Label("PE拌料回料(Nature)")]
        PEN = 2,

        /// <summary>
        /// PE柠檬黄改软草丝回料
        /// </summary>
        [Label("PE柠檬黄改软草丝回料")]
        PENMY = 3,

        /// <summary>
        /// PE红色回料(拌料)
        /// </summary>
        [Label("PE红色回料(拌料)")]
        PER = 4,

        /// <summary>
        /// PE黄色回料(拌料)
        /// </summary>
        [Label("PE黄色回料(拌料)")]
        PEY = 5,

        /// <summary>
        /// PE蓝色回料(拌料)
        /// </summary>
        [Label("PE蓝色回料(拌料)")]
        PEB = 6,

        /// <summary>
        /// PP拌料回料 (PP)
        /// </summary>
        [Label("PP拌料回料 (PP)")]
        PPB = 7,

        /// <summary>
        /// PE拌料回料
        /// </summary>
        [Label("PE拌料回料")]
        PEBL = 8,

        /// <summary>
        /// PNE拌料回料(PNE.GREEN,E)	
        /// </summary>
        [Label("PNE拌料回料(PNE.GREEN,E)")]
        PNEBL = 9,

        /// <summary>
        /// MI搅拌回料
        /// </summary>
        [Label("MI搅拌回料")]
        MIBL = 10
    }
}
