namespace CYVIVO.WMS.INV.Allocate.ViewModels
{
    using System;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.WMS.ViewModels;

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
