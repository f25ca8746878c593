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



namespace CYVIVO.WMS.BottomBuckleWeights
{
    /// <summary>
    /// 辅料类型
    /// </summary>
    public enum AssistTypeEnum
    {
        /// <summary>
        /// 纸箱
        /// </summary>
        [Label("纸箱")]
        Carton=0,

        /// <summary>
        /// 口袋
        /// </summary>
        [Label("口袋")]
        Pocket =1,
        /// <summary>
        /// 纸管
        /// </summary>
        [Label("纸管")]
        Paper =2,
    }
}
