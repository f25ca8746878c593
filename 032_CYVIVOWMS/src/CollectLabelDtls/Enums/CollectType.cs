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



namespace CYVIVO.WMS.CollectLabelDtls.Enums
{
	/// <summary>
    /// 归拢类型
    /// </summary>
    public enum CollectType
    {
        /// <summary>
        /// 库存转移
        /// </summary>
        [Label("库存转移")]
        OnhandMove=10,
        /// <summary>
        /// 成品入库(调拨)
        /// </summary>
        [Label("成品入库(调拨)")]
        FinInAllocate=20
    }
}
