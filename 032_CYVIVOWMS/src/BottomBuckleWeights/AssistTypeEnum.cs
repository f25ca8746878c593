using System.ComponentModel.DataAnnotations.Schema;
using System.ServiceModel;

using CYVIVO.CSM.Entitys;
using CYVIVO.Domain;
using CYVIVO.Json;
using CYVIVO.ManagedProperty;
using System.Runtime.Serialization.Json;
using CYVIVO.Tech.Common.Json;
using CYVIVO.ObjectModel;
using CYVIVO.Utils;
using Microsoft.Extensions.Logging;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using CYVIVO.Resources;
using CYVIVO.Application;
using CYVIVO.CSM.Entitys.Systems.Enums;
using CYVIVO.CSM.Entitys.Systems;

using CYVIVO.ObjectModel.Controllers;

using CYVIVO.CSM.Entitys.SystemSetups.Enums;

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
