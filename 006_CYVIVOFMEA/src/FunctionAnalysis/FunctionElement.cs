using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.FMEA.Common;
using CYVIVO.FMEA.FmeaRangePlans;
using CYVIVO.FMEA.Standards;
using System;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;

namespace CYVIVO.FMEA.FunctionAnalysis
{
    /// <summary>
    /// 功能分析为单独一个实体
    /// </summary>
    [Serializable]
    [ConditionQueryType(typeof(FunctionElementCriteria))]
    [RootEntity]
    [DisplayMember("Name")]
    [Label("FMEA功能分析")]
    public class FunctionElement : FmeaElement
    {
    }
}
