/*
 * States of a production order. The labelled core is UNGENERATE 0, GENERATE 10, INVALID 15, HANGUP
 * 20, PARTIALRELEASE 24, RELEASE 26, PARTIALCOMPLETE 28 and COMPLETE 30. Later states fill gaps
 * inside and after that range, and the remaining names are aliases. Names shared with
 * ProcessTechOrderState carry different numbers: COMPLETE is 30 here and 20 there.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 生产订单状态
    /// </summary>
    public enum ProductOrderState
    {
        /// <summary>
        /// 未生成
        /// </summary>
        [Label("未生成")]
        UNGENERATE = 0,

        /// <summary>
        /// 已生成
        /// </summary>
        [Label("已生成")]
        GENERATE = 10,

        /// <summary>
        /// 无效
        /// </summary>
        [Label("无效")]
        INVALID = 15,

        /// <summary>
        /// 挂起
        /// </summary>
        [Label("挂起")]
        HANGUP = 20,

        /// <summary>
        /// 部分下达
        /// </summary>
        [Label("部分下达")]
        PARTIALRELEASE = 24,

        /// <summary>
        /// 已下达
        /// </summary>
        [Label("已下达")]
        RELEASE = 26,

        /// <summary>
        /// 部分完成
        /// 
        /// 表示某个订单中至少有一个制程工艺单已完成，则为部分完成
        /// </summary>
        [Label("部分完成")]
        PARTIALCOMPLETE = 28,

        /// <summary>
        /// 已完成
        /// 
        /// 表示所有制程工艺单均已完成，则为已完成。
        /// </summary>
        [Label("已完成")]
        COMPLETE = 30,

        // 同义写法
        Originated = UNGENERATE,
        Normal = UNGENERATE,
        UnGenProcessTechSheet = UNGENERATE,
        Created = GENERATE,
        GeneratedProcssOrder = GENERATE,
        CreatedProcessOrder = GENERATE,
        Released = RELEASE,
        Completed = COMPLETE,

        /// <summary>
        /// OnGenProcessTechSheet 12 sits between GENERATE and INVALID, and Merge 16 between INVALID
        /// and HANGUP; the states after them rise by 2 from 32 to 58.
        /// </summary>
        [Label("生成中")]
        OnGenProcessTechSheet = 12,
        [Label("已合并")]
        Merge = 16,
        [Label("就绪")]
        Ready = 32,
        [Label("已派工")]
        Dispatch = 34,
        [Label("已审核")]
        Approved = 36,
        [Label("执行中")]
        InExecution = 38,
        [Label("未完成")]
        UnCompleted = 40,
        [Label("未排产")]
        Unscheduled = 42,
        [Label("部分排产")]
        PartialScheduled = 44,
        [Label("修改计划")]
        ModifyPlan = 46,
        [Label("部分计划")]
        PartialPlanning = 48,
        [Label("计划完成")]
        CompletePlanning = 50,
        [Label("委外采购")]
        SubcontractProcurement = 52,
        [Label("委外订单")]
        SubcontractPO = 54,
        [Label("已结账")]
        AccountClosed = 56,
        [Label("已关闭")]
        ProductOrderClosed = 58,
        /// <summary>
        /// From here on the codes run consecutively from 59 to 72.
        /// </summary>
        [Label("业务完工")]
        业务完工 = 59,
        [Label("已排产")]
        已排产 = 60,
        [Label("已生产")]
        已生产 = 61,
        [Label("手工完成")]
        手工完成 = 62,
        [Label("未下达")]
        未下达 = 63,
        [Label("计划中")]
        计划中 = 64,
        [Label("计划单")]
        计划单 = 65,
        [Label("待生产")]
        待生产 = 66,
        [Label("投料")]
        投料 = 67,
        [Label("下线")]
        下线 = 68,
        [Label("成品入库")]
        成品入库 = 69,
        [Label("已停工")]
        已停工 = 70,
        [Label("工作中心完工")]
        WorkCenter = 71,
        [Label("部门完工")]
        Department = 72,
        /// <summary>
        /// Aliases. Here 生产中 equals InExecution, 38, while ProcessTechOrderState gives its own 生产中
        /// the value 36.
        /// </summary>
        Business = 业务完工,
        完工 = COMPLETE,
        已下达 = RELEASE,
        已关闭 = ProductOrderClosed,
        已完成 = COMPLETE,
        未排 = Unscheduled,
        生产中 = InExecution,
        订单关闭 = ProductOrderClosed,
        同意 = Approved,
        /// <summary>
        /// An alias of an alias: 未确认未下达 equals 未下达, which is 63.
        /// </summary>
        未确认未下达 = 未下达,
    }
}
