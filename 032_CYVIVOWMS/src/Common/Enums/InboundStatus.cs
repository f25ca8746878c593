using System.ComponentModel.DataAnnotations.Schema;
using System.ServiceModel;

using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using System.Runtime.Serialization.Json;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;
using Microsoft.Extensions.Logging;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CYVIVO.Resources;



namespace CYVIVO.WMS.Common.Enums
{
    /// <summary>
    /// 入库状态
    /// </summary>
    public enum InboundStatus
    {
        /// <summary>
        /// 已入库
        /// </summary>
        [Label("已入库")]
        Done = 10,
    }
}
