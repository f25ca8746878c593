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



namespace CYVIVO.WMS.SilkScraps
{
    /// <summary>
    /// 报废单类型
    /// </summary>
    public enum SilkScrapOrderType
    {
        /// <summary>
        /// 草丝报废
        /// </summary>
        [Label("草丝报废")]
        SilkScrap = 0,

        /// <summary>
        /// 草坪报废
        /// </summary>
        [Label("草坪报废")]
        LawnScrap = 1
    }
}
