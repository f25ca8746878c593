/*
 * Serves the anti-counterfeit collection and printing step. It finds the active print template for
 * each of three label kinds by entity name. It also lists and checks existing security codes and
 * two kinds of handle numbers so repeats can be spotted, and it fetches security records by work
 * order or host code. A paged query over handle rules filters by code and name. Each method builds
 * its own query through the controller's Query, and no state is kept between calls.
 */
using PrintTemplateState = CYVIVO.Domain.State;
using System.Collections.Generic;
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
            // The entity name matches the DisplayName on BottomPrintable. If several active
            // templates share it, the first one returned is taken with no ordering given, and null
            // comes back when none is active.
            return this.Query<PrintTemplate>().Where(p => p.EntityName == "底座标签" && p.State == PrintTemplateState.Active).FirstOrDefault();
        }

        /// <summary>
        /// 获取外组标签打印模板
        /// </summary>
        public virtual PrintTemplate GetOutsidePrintTemplate()
        {
            // Same lookup as the base-label template, keyed to the DisplayName of
            // OutsidePrintable.
            return this.Query<PrintTemplate>().Where(p => p.EntityName == "外包装标签" && p.State == PrintTemplateState.Active).FirstOrDefault();
        }

        /// <summary>
        /// 获取保修标签
        /// </summary>
        public virtual PrintTemplate GetWarrantyCardPrintTemplate()
        {
            // Same lookup again, keyed to the DisplayName of WarrantyCardPrintable.
            return this.Query<PrintTemplate>().Where(p => p.EntityName == "保修卡" && p.State == PrintTemplateState.Active).FirstOrDefault();
        }

        /// <summary>
        /// 已采集的全部防伪码（重复校验的缓存）
        /// </summary>
        public virtual List<string> GetAllSecurityCodes()
        {
            // The null test runs in the query, and whole matching records are loaded before empty
            // strings are dropped in memory. Repeated codes stay in the list as many times as they
            // occur.
            return this.Query<WOSecurity>().Where(p => p.SecurityCode != null).ToList().Select(p => p.SecurityCode).Where(c => c != string.Empty).ToList();
        }

        /// <summary>
        /// 已采集的全部一类手柄号
        /// </summary>
        public virtual List<string> GetAllHandles()
        {
            // Same two-stage filter as the security codes, applied to the first handle string.
            return this.Query<WOSecurity>().Where(p => p.HandleCodeStr != null).ToList().Select(p => p.HandleCodeStr).Where(c => c != string.Empty).ToList();
        }

        /// <summary>
        /// 已采集的全部二类手柄号
        /// </summary>
        public virtual List<string> GetAllHandlesB()
        {
            // Same two-stage filter, applied to the second handle string.
            return this.Query<WOSecurity>().Where(p => p.HandleCodeStrB != null).ToList().Select(p => p.HandleCodeStrB).Where(c => c != string.Empty).ToList();
        }

        /// <summary>
        /// 防伪码是否已采集
        /// </summary>
        public virtual bool ExistByCode(string securityCode)
        {
            // Counts every matching record rather than stopping at the first, then returns true
            // for one or more.
            return this.Query<WOSecurity>().Where(p => p.SecurityCode == securityCode).Count() > 0;
        }

        /// <summary>
        /// 一类手柄号是否已采集
        /// </summary>
        public virtual bool ExistByHandle(string handleCode)
        {
            return this.Query<WOSecurity>().Where(p => p.HandleCodeStr == handleCode).Count() > 0;
        }

        /// <summary>
        /// 二类手柄号是否已采集
        /// </summary>
        public virtual bool ExistByHandleB(string handleCode)
        {
            return this.Query<WOSecurity>().Where(p => p.HandleCodeStrB == handleCode).Count() > 0;
        }

        /// <summary>
        /// 工单未打印的防伪记录（按采集先后）
        /// </summary>
        public virtual EntityList<WOSecurity> GetNoPrintSecurityList(double workOrderId)
        {
            // Records already marked as printed are excluded, so the list shrinks as records are
            // printed. Ordering by Id gives collection order only as far as Ids rise with
            // insertion.
            return this.Query<WOSecurity>().Where(p => p.WorkOrderId == workOrderId && p.WasPrinted == false).OrderBy(p => p.Id).ToList();
        }

        /// <summary>
        /// 按主机号取已采集的防伪记录
        /// </summary>
        public virtual EntityList<WOSecurity> GetByCodes(List<string> hostCodes)
        {
            // Returns only records whose host code is in the list. An empty list matches nothing,
            // and host codes with no record add no row.
            return this.Query<WOSecurity>().Where(p => hostCodes.Contains(p.HostCodeStr)).ToList();
        }

        /// <summary>
        /// 按编码、名称分页查询工单安全处理规则
        /// </summary>
        public virtual EntityList<CYVIVO.MES.Securitys.WOSecurityHandleRule> GetHandleRulePager(CYVIVO.MES.Securitys.WOSecurityHandleRuleCriteria criteria)
        {
            var query = this.Query<CYVIVO.MES.Securitys.WOSecurityHandleRule>();
            // A null or empty Code skips this filter; otherwise it matches by substring, so Code
            // "A1" matches a rule coded "XA12".
            if (!string.IsNullOrEmpty(criteria.Code)) query.Where(p => p.Code.Contains(criteria.Code));
            if (!string.IsNullOrEmpty(criteria.Name)) query.Where(p => p.Name.Contains(criteria.Name));
            // The sort is applied before paging, so each page is cut from the ordered result.
            query.OrderBy(criteria.OrderInfoList);
            // The criteria's PagingInfo decides which page is returned.
            return query.ToList(criteria.PagingInfo);
        }
    }
}
