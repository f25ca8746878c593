using System;
using System.Collections.Generic;

namespace CYVIVO.EventMessages.Base
{
    /// <summary>
    /// 预警结果列表
    /// </summary>
    [Serializable]
    public class AlertList<T> : List<T>
    {
    }
}
