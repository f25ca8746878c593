/*
 * Shared lookups for trace pages and printouts. They return signature images as data URIs built
 * from active employee sign records, the auditor's signature for a trace record, and work orders
 * and qualified final-inspection bills read with data-permission filtering lifted. GetSignImg
 * resolves the signing employee through the audit controller and then reuses
 * GetSingPhotoByEmployeeId, so both paths give the same data-URI format. An empty string means no
 * image, not an error.
 */
using CYVIVO.Common;
using CYVIVO.DataAuth;
using CYVIVO.DataTrace.DataTraceAudits;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.EMS.Equipments.Accounts;
using CYVIVO.MES.WorkOrders;
using CYVIVO.PQC.FinInspBills;
using CYVIVO.Resources.Employees;
using CYVIVO.Services;
using CYVIVO.WorkFlow.Base.FlowInstances;
using System;
using System.Linq;

namespace CYVIVO.DataTrace.Business.Common
{
    public class DataTraceBusinessController : DomainController
    {
        #region 公共方法
        /// <summary>
        /// 使用人头像 通过user 获取
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>Base64字符串</returns>
        public virtual string GetSingPhotoByUId(double? userId)
        {
            // A null user returns an empty string, the same value returned when no active
            // signature exists.
            if (!userId.HasValue)
            {
                return "";
            }

            string signPhoto = string.Empty;
            // Only sign records whose State is true count. The join maps the login user id to the
            // employee, and the first match is taken if several exist.
            var empSign = Query<EmployeeSign>().Where(p => p.State)
             .Join<Employee>((es, e) => es.EmployeeId == e.Id && e.UserId == userId)
             .FirstOrDefault();
            if (empSign != null && empSign.SingPhoto.Length > 0)
            {
                var vBase64 = Convert.ToBase64String(empSign.SingPhoto);
                // The bytes get a JPEG data-URI header so the string can be embedded directly,
                // e.g. bytes FF D8 become "data:image/jpg;base64,/9g=".
                signPhoto = "data:image/jpg;base64," + vBase64;
            }

            return signPhoto;
        }

        /// <summary>
        /// 使用人头像 通过员工表Id 获取
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns>Base64字符串</returns>
        public virtual string GetSingPhotoByEmployeeId(double? employeeId)
        {
            if (!employeeId.HasValue)
            {
                return "";
            }

            string signPhoto = string.Empty;
            // Same lookup as by user id, but filtered directly on the employee id without the
            // join.
            var empSign = Query<EmployeeSign>().FirstOrDefault(p => p.State && p.EmployeeId == employeeId);
            if (empSign != null && empSign.SingPhoto.Length > 0)
            {
                var vBase64 = Convert.ToBase64String(empSign.SingPhoto);
                signPhoto = "data:image/jpg;base64," + vBase64;
            }

            return signPhoto;
        }

        /// <summary>
        /// 审核人头像
        /// </summary>
        /// <param name="traceMainId"></param>
        /// <param name="entityType"></param>
        /// <returns>Base64字符串 RD20231030</returns>
        public virtual string GetSignImg(double traceMainId, string entityType)
        {
            string signImg = "";

            // 获取追溯审核人
            var empId = ServiceResolver.Resolve<DataTraceAuditController>().GetDataTraceAuditSignId(traceMainId, entityType);
            // When the audit controller finds no signing employee for this trace record and entity
            // type, an empty string is returned.
            if (!empId.HasValue)
            {
                return signImg;
            }
            var vsignId = GetSingPhotoByEmployeeId(empId.Value);
            if (!vsignId.IsNullOrEmpty())
            {
                signImg = vsignId;
            }
            else
            {
                return signImg;
            }
            return signImg;
        }

        /// <summary>
        /// 审核人头像
        /// </summary>
        /// <param name="traceMainId"></param>
        /// <returns>Base64字符串 RD20231030</returns>
        public virtual string GetSignImg<T>(double traceMainId) where T : Entity
        {
            // The type's full name becomes the entityType key, so callers pick the audited step by
            // type parameter instead of a string.
            var entityType = typeof(T).FullName;
            return GetSignImg(traceMainId, entityType);
        }
        #endregion

        #region 获取欧洲标准数据

        /// <summary>
        /// 取物料关联的 ESop 文档集合，未关联返回 null
        /// </summary>
        public virtual CYVIVO.ESop.Documents.DocumentCollection GetDocumentCollection(double itemId)
        {
            return Resolve<CYVIVO.ESop.Documents.DocumentCollectionController>().GetDocumentByItemId(itemId);
        }

        /// <summary>
        /// 通过工单id获取工单
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual WorkOrder GetWorkOrderByIdIgnoreFilter(double? woId)
        {
            WorkOrder workOrder = null;
            // DataAuths.LoadAll() lifts data-permission filtering only inside this using block, so
            // the work order is found even if the current user could not normally see it.
            using (DataAuths.LoadAll())
            {
                workOrder = RF.GetById<WorkOrder>(woId, new EagerLoadOptions().LoadWithViewProperty());
            }

            // A missing work order is reported as a validation error instead of being returned as
            // null.
            if (workOrder == null)
                throw new ValidationException("工单不存在.".L10N());

            return workOrder;
        }

        /// <summary>
        /// 通过工单id获取最新合格判定检验单（忽略数据权限）
        /// </summary>
        /// <param name="woId"></param>
        /// <returns></returns>
        public virtual FinInspBill GetFinInspBillByIdIgnoreFilter(double woId)
        {
            FinInspBill finInspBill = null;
            using (DataAuths.LoadAll())
            {
                // Among this work order's qualified bills the most recently updated one wins, and
                // null is returned when none is qualified.
                finInspBill = Query<FinInspBill>()
                    .Where(p => p.WorkOrderId == woId && p.InspectionResult == InspectionResult.Qualified)
                    .OrderByDescending(p => p.UpdateDate)
                    .FirstOrDefault();
            }
            return finInspBill;
        }
        #endregion

        #region 流程校验

        /// <summary>
        /// 校验流程检查任务审批人
        /// </summary>
        /// <param name="task"></param>
        public virtual void ValidationFlowTaskAudit(FlowTask task)
        {
            // Every activity type name reaches the default branch, so the method returns without
            // checking anything.
            switch (task.ActivityTypeName)
            {
                default:
                    break;
            }
        }

        #endregion
    }
    
}
