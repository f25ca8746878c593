/*
 * Controls access to ASN document attachments and keeps an operation log for them. The download
 * and preview checks follow the same path. Each loads the document and looks up the supplier's
 * requirement row. If that row lists ids, the signed-in identity must be the employee of a user in
 * one of the matching roles. On success, an AsnDocumentRecord of the matching operation type is
 * saved. DeleteAsnDocumentList removes documents together with their log rows, and GetIndex finds
 * the document with the greatest serial number.
 */
using CYVIVO.CSM.Suppliers;
namespace CYVIVO.WMS.Common
{
	using System;
    using System.Linq;
    using System.Collections.Generic;
    using CYVIVO.Domain;
    using CYVIVO.Domain.Validation;
    using CYVIVO.Resources.Employees;

    /// <summary>
    /// 领域控制器。（ASN文档集操作记录）
    /// </summary>
    public class AsnDocumentController : DomainController
    {
        /// <summary>
        /// Removes the given documents and every log record that points at them; an empty id list
        /// matches no rows in either statement.
        /// </summary>
        public virtual void DeleteAsnDocumentList(List<double> asnDocumentIds)
        {
            // Log records are deleted first so that no AsnDocumentRecord is left referring to a
            // document that is already gone.
            DB.Delete<AsnDocumentRecord>()
                .Where(p=>asnDocumentIds.Contains(p.AsnDocumentId))
                .Execute();
            DB.Delete<AsnDocument>()
                .Where(p=>asnDocumentIds.Contains(p.Id))
                .Execute();
        }
        /// <summary>
        /// Returns the document with the greatest non-null SerialNumber, or null when there is
        /// none; putting the ordering before the filter does not change which row comes first.
        /// </summary>
        public virtual AsnDocument GetIndex()
        {
            var item = this.Query<AsnDocument>()
                .OrderByDescending(p => p.SerialNumber)
                .Where(p=>p.SerialNumber!=null)
                .FirstOrDefault();


            return item;
        }
        /// <summary>
        /// 下载权限
        /// </summary>
        /// <param name="asnDocumentId"></param>
        public virtual void DownloadPermission(double asnDocumentId)
        {
            var asnDocument=this.GetById<AsnDocument>(asnDocumentId);
            //登录人
            var loginId = AppRuntime.IdentityId;
            // An id with no matching document is ignored without error: nothing is checked and no
            // record is written.
            if (asnDocument!=null)
            {
                //获取人员
                var supplierRequire = this.Query<SupplierRequire>().Where(p => p.SupplierId == asnDocument.SupplierId).FirstOrDefault();
                // With no requirement row for the supplier, or an empty id string, the check is
                // skipped and every signed-in user may download.
                if (supplierRequire!=null && !string.IsNullOrEmpty(supplierRequire.DownloadPersonnelIds))
                {
                    // Example: "12, ,x" splits into "12", " " and "x"; the blank entry is dropped
                    // and the unparsable one becomes 0, giving [12, 0].
                    var employeeIds = supplierRequire.DownloadPersonnelIds.Split(',')
                        .Where(s => !string.IsNullOrWhiteSpace(s))
                        .Select(s => double.TryParse(s, out var result) ? result : 0)
                        .ToList();
                    //获取用户数据
                    var employees = this.Query<CYVIVO.Rbac.Roles.UserInRole>().Where(p=>employeeIds.Contains((double) p.RoleId)).ToList();
                    // The parsed values are matched against UserInRole.RoleId, and the signed-in
                    // identity must equal the EmployeeId of one of those users.
                    var employeeidds = employees.Select(p => p.User.EmployeeId).ToList();
                    if (!employeeidds.Contains(loginId))
                    {
                       var employee= this.GetById<Employee>(loginId);

                        throw new ValidationException("当前登录人【{0}】没有下载权限".L10nFormat(employee.Name));
                    }
                }
                //记录数据

                var asnDocumentRecord = new AsnDocumentRecord();
                // The ASN and delivery detail ids are copied from the document as plain values
                // when the record is made.
                asnDocumentRecord.AsnDocumentId = asnDocument.Id;
                asnDocumentRecord.AsnId = asnDocument.AsnId;
                asnDocumentRecord.AsnDeliveryDetailId= asnDocument.AsnDeliveryDetailId;
                asnDocumentRecord.DocumentOperationType = Common.DocumentOperationType.Download;
                RepositoryFactory.Save(asnDocumentRecord);
            }

        }

          /// <summary>
        /// 预览权限
        /// </summary>
        /// <param name="asnDocumentId"></param>
        public virtual void ViewPermissions(double asnDocumentId)
        {
            // Same steps as DownloadPermission, but the allowed ids come from ViewPersonnelIds and
            // the logged operation is Preview.
            var asnDocument=this.GetById<AsnDocument>(asnDocumentId);
            //登录人
            var loginId = AppRuntime.IdentityId;
            if (asnDocument!=null)
            {
                //获取人员
                var supplierRequire = this.Query<SupplierRequire>().Where(p => p.SupplierId == asnDocument.SupplierId).FirstOrDefault();
                if (supplierRequire!=null && !string.IsNullOrEmpty(supplierRequire.ViewPersonnelIds))
                {
                    var employeeIds = supplierRequire.ViewPersonnelIds.Split(',')
                        .Where(s => !string.IsNullOrWhiteSpace(s))
                        .Select(s => double.TryParse(s, out var result) ? result : 0)
                        .ToList();
                    //获取用户数据
                    var employees = this.Query<CYVIVO.Rbac.Roles.UserInRole>().Where(p=>employeeIds.Contains((double) p.RoleId)).ToList();
                    var employeeidds = employees.Select(p => p.User.EmployeeId).ToList();
                    if (!employeeidds.Contains(loginId))
                    {
                       var employee= this.GetById<Employee>(loginId);
                        throw new ValidationException("当前登录人【{0}】没有查看权限".L10nFormat(employee.Name));
                    }
                }
                //记录数据

                var asnDocumentRecord = new AsnDocumentRecord();
                asnDocumentRecord.AsnDocumentId = asnDocument.Id;
                asnDocumentRecord.AsnId = asnDocument.AsnId;
                asnDocumentRecord.AsnDeliveryDetailId= asnDocument.AsnDeliveryDetailId;
                asnDocumentRecord.DocumentOperationType = Common.DocumentOperationType.Preview;
                RepositoryFactory.Save(asnDocumentRecord);
            }

        }



    }
}
