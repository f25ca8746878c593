/*
 * Distinguishes a cost-center material requisition (0) from a cost-center material return (1),
 * each labelled for display.
 */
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
    /// 成本中心订单类型
    /// </summary>
    public enum CostCenterOrderType
    {
        /// <summary>
        /// 成本中心领料
        /// </summary>
        [Label("成本中心领料")]
        CostCenterApply = 0,

        /// <summary>
        /// 成本中心退料
        /// </summary>
        [Label("成本中心退料")]
        CostCenterReturn = 1,
        /// <summary>
        /// ReturnOrder is a second name for value 1, so it equals CostCenterReturn, and converting
        /// 1 to text may give either name.
        /// </summary>
        ReturnOrder = CostCenterReturn
    }
}
