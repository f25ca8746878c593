using System;
using CYVIVO.Common.Algorithm;
using CYVIVO.Core.Common;
using CYVIVO.ComponentModel;
using CYVIVO.Domain;
using CYVIVO.EventMessages;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Warehouses;

namespace CYVIVO.PDCA.Common
{
    /// <summary>
    /// 问题来源
    /// </summary>
    public enum ProblemSource
    {
        /// <summary>
        /// 来料
        /// </summary>
        [Label("来料")]
        IQC,

        /// <summary>
        /// 成品
        /// </summary>
        [Label("成品")]
        OQC,

        /// <summary>
        /// 过程
        /// </summary>
        [Label("过程")]
        PQC,

        /// <summary>
        /// 售后
        /// </summary>
        [Label("售后")]
        AfterSales,

        /// <summary>
        /// 管理
        /// </summary>
        [Label("管理")]
        Management,
    }

    /// <summary>
    /// 原因分类
    /// </summary>
    public enum ReasonCategory
    {
        /// <summary>
        /// 人
        /// </summary>
        [Label("人")]
        Personnel,

        /// <summary>
        /// 机
        /// </summary>
        [Label("机")]
        Machine,

        /// <summary>
        /// 料
        /// </summary>
        [Label("料")]
        Material,

        /// <summary>
        /// 法
        /// </summary>
        [Label("法")]
        Method,

        /// <summary>
        /// 环
        /// </summary>
        [Label("环")]
        Environment,
    }

    /// <summary>
    /// 措施类型
    /// </summary>
    public enum MeasureType
    {

        /// <summary>
        /// 临时对策
        /// </summary>
        [Label("临时对策")]
        Temporary,

        /// <summary>
        /// 长期对策
        /// </summary>
        [Label("长期对策")]
        Permanent,

        /// <summary>
        /// 预防对策
        /// </summary>
        [Label("预防对策")]
        Preventive,
        // 同义写法
        TemporaryAction = Temporary, LongTermAction = Permanent, PreventiveMeasures = Preventive,
    }

    /// <summary>
    /// 单据状态
    /// </summary>
    public enum BillState
    {
        /// <summary>
        /// 流程发起
        /// </summary>
        [Label("流程发起")]
        ToInitiate,

        /// <summary>
        /// 原因分析
        /// </summary>
        [Label("原因分析")]
        ReasonAnalysis,

        /// <summary>
        /// 填写对策
        /// </summary>
        [Label("填写对策")]
        CounterSignature,

        /// <summary>
        /// 过程确认
        /// </summary>
        [Label("过程确认")]
        ProcessConfirmation,

        /// <summary>
        /// 效果验证
        /// </summary>
        [Label("效果验证")]
        EfeectVerfication,

        /// <summary>
        /// 已关闭
        /// </summary>
        [Label("已关闭")]
        Closed,

        /// <summary>
        /// 取消改善
        /// </summary>
        [Label("取消改善")]
        CancelImprovement,
        // 同义写法
        Submit = ToInitiate, NoInitialized = ToInitiate, Registered = ToInitiate, New = ToInitiate, Initial = ToInitiate,
        Analysis = ReasonAnalysis, Measures = CounterSignature, FillInCountermeasures = CounterSignature,
        SureCountermeasures = ProcessConfirmation, RectificationVerification = EfeectVerfication, Completed = Closed
    }


    /// <summary>
    /// 驳回节点
    /// </summary>
    public enum RejectNode
    {
        /// <summary>
        /// 原因会签
        /// </summary>
        [Label("原因会签")]
        Signature,

        /// <summary>
        /// 过程确认
        /// </summary>
        [Label("过程确认")]
        Confirmation,

        /// <summary>
        /// 效果验证
        /// </summary>
        [Label("效果验证")]
        Verification,
    }



    /// <summary>
    /// 会签结论
    /// </summary>
    public enum SignatureConclusion
    {
        /// <summary>
        /// 通过
        /// </summary>
        [Label("通过")]
        Pass,

        /// <summary>
        /// 驳回
        /// </summary>
        [Label("驳回")]
        Reject,
    }

    /// <summary>
    /// 验证结论
    /// </summary>
    public enum VerifyConclusion
    {
        /// <summary>
        /// 验证有效
        /// </summary>
        [Label("验证有效")]
        Enable,

        /// <summary>
        /// 验证无效
        /// </summary>
        [Label("验证无效")]
        Disable,

        /// <summary>
        /// 继续验证
        /// </summary>
        [Label("继续验证")]
        Continue,
        // 同义写法
        Pass = Enable
    }

}
