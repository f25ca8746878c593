/*
 * Labelled status codes for an instrument and a sign rule. Enable extends InstrumentState with no
 * label, and RuleType puts Subtract at 0, so an unset RuleType reads as Subtract.
 */
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.Instruments.Enum
{
    public enum InstrumentState
    {
        [Label("在用")]
        BeUsed = 0,

        [Label("在建")]
        BeConstructed =1,

        [Label("规划")]
        Plan = 2,

        [Label("拆除")]
        Dismantle = 3,
        // 调用方使用的值
        Enable = 4,
    }


    public enum RuleType
    {
        [Label("正")]
        Add = 1,

        [Label("负")]
        Subtract = 0

    }
}
