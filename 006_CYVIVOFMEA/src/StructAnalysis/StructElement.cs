/*
 * Root structure-analysis entity that adds nothing to FmeaElement, and its condition queries use
 * StrucElementCriteria.
 */
using System;
using CYVIVO.ObjectModel;
using CYVIVO.FMEA.FmeaRangePlans;

namespace CYVIVO.FMEA.StructAnalysis
{
    [RootEntity]
    [Label("FMEA结构分析")]
    [DisplayMember("Name")]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(StrucElementCriteria))]
    [Serializable]
    public class StructElement : FmeaElement
    {

    }
}
