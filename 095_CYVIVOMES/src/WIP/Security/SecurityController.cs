using PrintTemplateState = CYVIVO.Domain.State;
using System.Linq;
using CYVIVO.MES.WOSecuritys;
using CYVIVO.Domain;
using System.Net.Http;
using CYVIVO.Utils;
using CYVIVO.Domain.Query;
using CYVIVO.Packages.ItemLabels;
using CYVIVO.ObjectModel;
using CYVIVO.Common.Utils;
using Microsoft.Scripting.Hosting;
using CYVIVO.Common.Prints;
using CYVIVO.Packages;
using Newtonsoft.Json;
using CYVIVO.Prints;
using CYVIVO.MES.WIP.Security;

namespace CYVIVO.MES.WIP.Security
{
    public class SecurityController : WipController
    {
        
        /// <summary>
        /// 获取标签打印模板
        /// </summary>
        public virtual PrintTemplate GetBottomPrintTemplate()
        {
            // The template is found by its EntityName, which has to equal the DisplayName of
            // BottomPrintable; renaming either one breaks the match. Returns null when no active
            // template exists, and picks an arbitrary one if several are active.
            return this.Query<PrintTemplate>().Where(p => p.EntityName == "底座标签" && p.State == PrintTemplateState.Active).FirstOrDefault();
        }

        /// <summary>
        /// 获取外组标签打印模板
        /// </summary>
        public virtual PrintTemplate GetOutsidePrintTemplate()
        {
            // Matched against the DisplayName of OutsidePrintable; returns null when there is no
            // active template.
            return this.Query<PrintTemplate>().Where(p => p.EntityName == "外包装标签" && p.State == PrintTemplateState.Active).FirstOrDefault();
        }

        /// <summary>
        /// 获取保修标签
        /// </summary>
        public virtual PrintTemplate GetWarrantyCardPrintTemplate()
        {
            // Matched against the DisplayName of WarrantyCardPrintable; returns null when there is
            // no active template.
            return this.Query<PrintTemplate>().Where(p => p.EntityName == "保修卡" && p.State == PrintTemplateState.Active).FirstOrDefault();
        }

        /// <summary>
        /// 按编码、名称分页查询工单安全处理规则
        /// </summary>
        public virtual EntityList<CYVIVO.MES.Securitys.WOSecurityHandleRule> GetHandleRulePager(CYVIVO.MES.Securitys.WOSecurityHandleRuleCriteria criteria)
        {
            var query = this.Query<CYVIVO.MES.Securitys.WOSecurityHandleRule>();
            if (!string.IsNullOrEmpty(criteria.Code)) query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.Name)) query.Where(p => p.Name.Contains(criteria.Name));
            query.OrderBy(criteria.OrderInfoList);
            return query.ToList(criteria.PagingInfo);
        }
    }
}
