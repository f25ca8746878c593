/*
 * A sequence algorithm whose counter record depends on the date. GetSequenceBase asks
 * AlgorithmController for the date sequence that matches Context.DetailId and today's date,
 * passing startValue, so each date has its own counter record.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.Common.Algorithm
{
    /// <summary>
    /// 根据日期的序列生成算法
    /// </summary>
    [Algorithm("序列生成算法(区分当天日期)", typeof(SequenceConfig),
        AlgorithmType.Common)]
    [RootEntity]
    [Label("序列生成算法(区分当天日期)")]
    [Serializable]
    public class SequenceByDate : SequenceAlgorithm
    {
        protected override SequenceBase GetSequenceBase(int startValue)
        {
            return AppRuntime.Service.Resolve<AlgorithmController>()
                .GetDateSequence(Context.DetailId, DateTime.Today, startValue);
        }
    }
}
