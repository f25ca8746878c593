/*
 * Labelled work methods for piecework, numbered 0 to 19 with no gaps.
 */
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.MarketPieceworks
{
    [Flags]
    public enum WorkMethodEnum
    {
        [Label("手包")]
        Handbag = 0,

        [Label("单层手包")]
        SingleHandbag = 1,

        [Label("双层手包")]
        DoubleHandbag = 2,

        [Label("辅助")]
        Auxiliary = 3,

        [Label("机裁")]
        Mcut = 4,

        [Label("塑封")]
        PlasticSealing = 5,

        [Label("装箱")]
        Packing = 6,

        [Label("过检针")]
        NeedlePass = 7,

        [Label("锁钉_")]
        Locking_nails = 8,

        [Label("返工返修")]
        Rework = 9,

        [Label("封箱")]
        Sealing_the_box = 10,

        [Label("装笼")]
        PackingContainers = 11,

        [Label("机裁+机卷")]
        McutMroll = 12,

        [Label("人裁+人卷")]
        PcutProll = 13,

        [Label(" 机裁+装箱")]
        mcutPacking = 14,

        [Label("人卷")]
        Proll = 15,

        [Label("机卷")]
        Mroll = 16,

        [Label("人裁")]
        Manual_Cutting = 17,

        /// <summary>
        /// Machine_Cutting (18) shows the same label as Mcut (4), so the displayed text can't tell
        /// them apart and records have to be matched by number.
        /// </summary>
        [Label("机裁")]
        Machine_Cutting = 18,

        [Label("上编织袋")]
        Putting_Bags = 19
    }
}
