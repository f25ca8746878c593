using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages
{
    /// <summary>
    /// 处理方式（各检验单据从中选取可用的处理方式）
    /// </summary>
    public enum ProcessMode
    {
        /// <summary>
        /// 无
        /// </summary>
        [Label("无")]
        None = 0,
        /// <summary>
        /// 全部
        /// </summary>
        [Label("全部")]
        All = 1,
        /// <summary>
        /// 来料
        /// </summary>
        [Label("来料")]
        Incomming = 2,
        /// <summary>
        /// 收货
        /// </summary>
        [Label("收货")]
        Receipt = 3,
        /// <summary>
        /// 发货
        /// </summary>
        [Label("发货")]
        Delivery = 4,
        /// <summary>
        /// 按指令处理
        /// </summary>
        [Label("按指令处理")]
        ByInstruction = 5,
        /// <summary>
        /// 隔离
        /// </summary>
        [Label("隔离")]
        Quarantine = 6,
        /// <summary>
        /// 待处理
        /// </summary>
        [Label("待处理")]
        WaitingForButchery = 7,
        /// <summary>
        /// 定量
        /// </summary>
        [Label("定量")]
        Quantitative = 8,
        /// <summary>
        /// 定性
        /// </summary>
        [Label("定性")]
        Qualitative = 9,
        /// <summary>
        /// 批次合格处理
        /// </summary>
        [Label("批次合格处理")]
        QualificationOfBatchTreatment = 10,
        /// <summary>
        /// 抽样方案
        /// </summary>
        [Label("抽样方案")]
        SamplingPlan = 11,
        /// <summary>
        /// 返修
        /// </summary>
        [Label("返修")]
        Repair = 12,
        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrap = 13,
        /// <summary>
        /// 回访
        /// </summary>
        [Label("回访")]
        ReturnVisitor = 14,
        /// <summary>
        /// PQC首检
        /// </summary>
        [Label("PQC首检")]
        PqcFirstInspection = 15,
        /// <summary>
        /// 首件检验
        /// </summary>
        [Label("首件检验")]
        QmsHclFirstCheck = 16,
        /// <summary>
        /// 查看明细
        /// </summary>
        [Label("查看明细")]
        ViewDetail = 17,
        /// <summary>
        /// 复制
        /// </summary>
        [Label("复制")]
        Copy = 18,
        /// <summary>
        /// 身份认证
        /// </summary>
        [Label("身份认证")]
        IdentityAuth = 19,
        /// <summary>
        /// 新增
        /// </summary>
        [Label("新增")]
        Add = 20,
        /// <summary>
        /// 删除
        /// </summary>
        [Label("删除")]
        Delete = 21,
        /// <summary>
        /// PQC抽检单
        /// </summary>
        [Label("PQC抽检单")]
        PQCSamplingInspBill = 22,
        /// <summary>
        /// 在线抽检单
        /// </summary>
        [Label("在线抽检单")]
        WipInlineSamplingBill = 23,
        /// <summary>
        /// 离线抽检单
        /// </summary>
        [Label("离线抽检单")]
        WipOutlineSamplingBill = 24,
        /// <summary>
        /// 严重
        /// </summary>
        [Label("严重")]
        Significant = 25,
        /// <summary>
        /// 轻微
        /// </summary>
        [Label("轻微")]
        Slight = 26,
        /// <summary>
        /// 免评审
        /// </summary>
        [Label("免评审")]
        ReviewExempt = 27,
        /// <summary>
        /// 挑选
        /// </summary>
        [Label("挑选")]
        Pick = 28,
        /// <summary>
        /// 全部合格
        /// </summary>
        [Label("全部合格")]
        CompletePass = 29,
        /// <summary>
        /// 接收
        /// </summary>
        [Label("接收")]
        Reception = 30,
        /// <summary>
        /// 索赔
        /// </summary>
        [Label("索赔")]
        Claim = 31,
        /// <summary>
        /// 退货
        /// </summary>
        [Label("退货")]
        Return = 32,
        /// <summary>
        /// 免检
        /// </summary>
        [Label("免检")]
        InspectionFree = 33,
        /// <summary>
        /// 自动合格
        /// </summary>
        [Label("自动合格")]
        AutoPass = 34,
        /// <summary>
        /// 检验挑选
        /// </summary>
        [Label("检验挑选")]
        CheckPick = 35,
        /// <summary>
        /// 检验入账
        /// </summary>
        [Label("检验入账")]
        CheckingAndBooking = 36,
        /// <summary>
        /// 待入库
        /// </summary>
        [Label("待入库")]
        DueIn = 37,
        /// <summary>
        /// 虚拟
        /// </summary>
        [Label("虚拟")]
        Virtual = 38,
        /// <summary>
        /// 合格报废
        /// </summary>
        [Label("合格报废")]
        QualifiedScrapped = 39,
        /// <summary>
        /// 按指令报废
        /// </summary>
        [Label("按指令报废")]
        InstructionScrap = 40,
        /// <summary>
        /// 转MES
        /// </summary>
        [Label("转MES")]
        MES = 41,
        /// <summary>
        /// 分选
        /// </summary>
        [Label("分选")]
        Sorting = 42,
        /// <summary>
        /// 收货质检生成入库质检
        /// </summary>
        [Label("收货质检生成入库质检")]
        ReceiptQuaInspectCreateAsnQuaInspect = 43,
        // 调用方使用的值
        Auto = 44,
        Destroy = 45,
        Pass = 46,
        UseAsReplacement = 47,
        [Label("按件")]
        按件 = 48,
    }
}
