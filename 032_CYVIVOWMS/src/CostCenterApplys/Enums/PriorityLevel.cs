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



namespace CYVIVO.WMS.CostCenterApplys.Enums
{
    /// <summary>
    /// 优先级
    /// </summary>
    public enum PriorityLevel
    {
        /// <summary>
        /// 普通
        /// </summary>
        [Label("普通")]
        Ordinary = 0,
        /// <summary>
        /// 紧急
        /// </summary>
        [Label("紧急")]
        Urgent = 1
    }
}
