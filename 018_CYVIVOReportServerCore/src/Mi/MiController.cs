/*
 * Exposes two API services on a domain controller. GetTicket has an empty body and returns
 * nothing. GetTestData returns a fixed list of anonymous region records, each with an attendance
 * count and three response counts.
 */
using System.Collections.Generic;
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.Security;

namespace CYVIVO.ReportServerCore.Mi
{
    /// <summary>
    /// MI服务
    /// </summary>
    public class MiController : DomainController
    {
        #region TICKET授权

        [ApiService(Description = "获取Ticket")]
        public virtual void GetTicket()
        {
        }
        #endregion

        [ApiService(Description = "MI测试数据")]
        public virtual List<object> GetTestData()
        {
            // Each call builds a new list of five anonymous objects with the same regions and
            // constant numbers; nothing is read from storage.
            return new List<object>()
            {
                new {region="华东",attended =183, responses=99,wechatResponse=18, personResponse=8},
                new {region="华南",attended =171, responses=9,wechatResponse=30, personResponse=15},
                new {region="华西",attended =192, responses=5,wechatResponse=8, personResponse=0},
                new {region="华北",attended =195, responses=34,wechatResponse=34, personResponse=16},
                new {region="华中",attended =175, responses=3,wechatResponse=46, personResponse=17}
            };
        }
    }
}
