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
    /// 报废单状态
    /// </summary>
    public enum SilkScrapOrderState
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Create = 0,

        /// <summary>
        /// 提交
        /// </summary>
        [Label("提交")]
        Submit = 1,

        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        Finish = 2
    }
}
