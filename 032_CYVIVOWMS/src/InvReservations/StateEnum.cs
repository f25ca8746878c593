/*
 * Lists inventory reservation states with display labels, valued 0 through 6 from created to
 * rejected, plus two aliases.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.ServiceModel;
using Microsoft.Extensions.Logging;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources;
using CYVIVO.Serialization;
using CYVIVO.Utils;

namespace CYVIVO.WMS.InvReservations
{
    [System.Flags]
    public enum StateEnum
    {
        [Label("创建")]
        Create = 0x00,
        [Label("审核")]
        Check = 0x01,
        [Label("提交")]
        Submit = 0x02,
        [Label("关闭")]
        Closed = 0x03,
        [Label("已预留")]
        已预留 = 0x04,
        [Label("已出仓")]
        已出仓 = 0x05,
        [Label("已驳回")]
        Rejected = 0x06,
        /// <summary>
        /// Normal and Open reuse the values of 已预留 (4) and Create (0), so each compares equal to
        /// its target.
        /// </summary>
        Normal = 已预留,
        Open = Create,
    }
}
