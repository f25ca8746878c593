using System;
using System.Linq.Expressions;
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.Shipment;
namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 播种任务台
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(WavePlanExtCriteria))]
    [Label("播种任务台")]
    public class WavePlanExt: WavePlan
    {
    }
}
