/*
 * Labelled choices for how material is checked and deducted. The zero members, OnlyCheck and
 * Deduct, are what an unset field of either enum holds.
 */
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.MES.ItemCateFeedRules
{
    [Flags]
    public enum AcqMethodEnum
    {
        [Label("只校验")]
        OnlyCheck = 0,

        [Label("校验后扣料")]
        AfterCheck = 1
    }


    /// <summary>
    /// 扣料方式
    /// </summary>
    [Flags]
    public enum MaterialDeductionEnum
    {
        [Label("倒扣")]
        Deduct = 0,

        [Label("数采")]
        DataAcquisition = 1,

        [Label("系统计算")]
        SystemCalculation = 2,

        [Label("上料采集")]
        LoadingCollection = 3
    }

}
