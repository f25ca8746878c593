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
    /// 品质状态
    /// </summary>
    public enum QualityState
    {
        /// <summary>
        /// 良品
        /// </summary>
        [Label("良品")]
        Ok = 10,
        /// <summary>
        /// 不良品
        /// </summary>
        [Label("不良品")]
        Ng = 20, 
        /// <summary>
        /// 小批次良品
        /// </summary>
        [Label("小批次良品")]
        PartOk = 30,
        /// <summary>
        /// 未检
        /// </summary>
        [Label("未检")]
        UNQC = 40,
        /// <summary>
        /// 终检
        /// </summary>
        [Label("终检")]
        FQC = 50
    }
}
