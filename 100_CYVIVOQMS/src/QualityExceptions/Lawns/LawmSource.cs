/*
 * Origin of a lawn quality exception, with every value assigned explicitly; LawnAlertPlug prints
 * the member's Label in its alert text.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.QualityExceptions.Lawns
{
    /// <summary>
    /// 草坪异常来源
    /// </summary>
    [Label("草坪异常来源")]
    public enum LawmSource
    {
        [Label("簇绒巡检")]
        Tufting = 0,
        [Label("背胶巡检")]
        AdhesiveBacking = 1,
        [Label("超市草巡检")]
        SupermarketGrass = 2,
        /// <summary>
        /// Values 3 and 6 are unused, because AssemblySupervision jumps to 4 and Warehouse to 7;
        /// casting 3 or 6 gives a value with no name or label.
        /// </summary>
        [Label("监装检验")]
        AssemblySupervision = 4,
        [Label("客户验货")]
        Customer = 5,
        [Label("提仓返检")]
        Warehouse = 7,//提仓返检
        [Label("出货检验")]
        Shipping = 8,//出货检验
        [Label("滞库检验")]
        Detention = 9,//滞库
        [Label("客退检验")]
        CustomerReturn = 10,//客退
        [Label("工装拔脱力测试")]
        Fixture = 11, //工装测试
        [Label("出库检不合格")]
        OutqualityUnqualified = 12,
        [Label("不良销退任务")]
        NGSaleRetTask = 13,
        [Label("OOB任务")]
        TaskOOB = 14,
        [Label("工装单")]
        FixtureBillOrder = 15,
        [Label("胶测试")]
        GlueTest = 16,
        [Label("工单完工")]
        MO_Completed = 17,
        [Label("ZENNOTIA")]
        ZENNOTIA = 18,
        [Label("胶宽检验")]
        GlueWidthInsp = 19,
        [Label("交货检验")]
        DeliverySurvey = 20,
        [Label("过程检验")]
        ProcessInspection = 21,
        [Label("加工检验")]
        MachiningInspection = 22,
        [Label("装配检验")]
        AssemblyInspection = 23,
        [Label("最终检验")]
        FinalInspection = 24,
        /// <summary>
        /// IncomingInspection at 25 is the highest value, so a member added after it without a
        /// number would get 26.
        /// </summary>
        [Label("来料检验")]
        IncomingInspection = 25,
    }
}
