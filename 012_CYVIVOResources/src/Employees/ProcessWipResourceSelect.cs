using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Resources.WipResources;
using System;

namespace CYVIVO.Resources.Employees
{
    /// <summary>
    /// 产线选择
    /// </summary>
    [RootEntity]
    [Serializable]
    [Label("产线")]
    [DisplayMember("Name")]
    [ConditionQueryType(typeof(ProcessWipResourceSelectCriteria))]
    public class ProcessWipResourceSelect : WipResource
    {

    }
}
