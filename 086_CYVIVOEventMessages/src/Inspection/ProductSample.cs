using System;

namespace CYVIVO.EventMessages.Inspection
{
    /// <summary>
    /// 出货检验事件中的样本
    /// </summary>
    [Serializable]
    public class ProductSample
    {
    }
}
