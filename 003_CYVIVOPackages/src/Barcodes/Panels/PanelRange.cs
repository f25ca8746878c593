using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Barcodes.Panels
{
    /// <summary>
    /// 拼板码段（领用的一段拼板码）的基类：具体的领用（如按工单领用）在子类中加上所属单据
    /// </summary>
    [Serializable]
    [Label("拼板码段")]
    public abstract class PanelRange : DataEntity
    {
    }
}
