using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.WMS.ViewModels;
using System;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 分配包装视图
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(PackingOnhandCritreia))]
    [Label("分配包装视图")]
    public class PackingOnhandViewModel : BasePackViewModel
    {
    }
}
