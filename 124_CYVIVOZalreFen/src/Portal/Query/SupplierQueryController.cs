/*
 * Builds the portal's incremental feed of suppliers, each carrying the users linked to it.
 * Suppliers changed at or after lastUpdateTime are loaded in UpdateDate order. Every SupplierUser
 * row is loaded once, and the users for each supplier are then picked out in memory by SupplierId.
 * Each supplier and its users are copied into SupplierInfoData and SupplierUserInfo objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Api;
using CYVIVO.CSM.Suppliers;
using CYVIVO.Domain;
using CYVIVO.ZalreFen.Datas;

namespace CYVIVO.ZalreFen.Portal.Query
{
    public class SupplierQueryController : DomainController
    {
        /// <summary>
        /// 获取供应商数据
        /// </summary>
        /// <param name="lastUpdateTime">更新时间</param>
        /// <returns>供应商信息列表</returns>
        [ApiService("获取供应商数据")]
        [ApiReturn("供应商信息列表")]
        public virtual List<SupplierInfoData> PortalGetSuppliers([ApiParameter("更新时间")] DateTime lastUpdateTime)
        {
            var supplierInfoList = new List<SupplierInfoData>();
            var supplierList = new EntityList<Supplier>();
            // Uses >=, so a supplier updated exactly at lastUpdateTime is returned again on the
            // next call that passes that same time. The purchase order and label feeds use a
            // strict > instead.
            supplierList = this.Query<Supplier>()
                .Where(p => p.UpdateDate >= lastUpdateTime)
                .OrderBy(p => p.UpdateDate).ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            var supplierUserList = new EntityList<SupplierUser>();
            // No filter is applied: all supplier users are loaded, including those of suppliers
            // not in this batch. Each supplier then scans the whole list, so the work grows with
            // suppliers times users.
            supplierUserList = this.Query<SupplierUser>()
                .ToList(null, new EagerLoadOptions().LoadWithViewProperty());
            foreach (var item in supplierList)
            {
                var supplierData = new SupplierInfoData();
                supplierData.Id = item.Id;
                supplierData.Code = item.Code;
                supplierData.Name = item.Name;
                supplierData.Description = item.Description;
                supplierData.Type = item.Type;
                supplierData.State = item.State;
                supplierData.ShortName = item.ShortName;
                supplierData.EnglishName = item.EnglishName;
                supplierData.Region = item.Region;
                supplierData.DutyParagraph = item.DutyParagraph;
                supplierData.Contacts = item.Contacts;
                supplierData.ContaceNumber = item.ContactNumber;
                supplierData.ContactAddress = item.ContactAddress;
                supplierData.EMail = item.EMail;
                supplierData.ZipCode = item.ZipCode;
                supplierData.SourceType = item.SourceType;
                supplierData.IsPortal = item.IsPortal;
                supplierData.FEvtatroCgxdId = item.FEvtatroCgxdId;
                supplierData.FEvtatroCgxdCode = item.FEvtatroCgxdCode;
                supplierData.UpdateDate = item.UpdateDate;
                // Adding the object before its user list is filled is fine, because the list holds
                // a reference to the same object.
                supplierInfoList.Add(supplierData);

                var userInfoList =
                supplierUserList.Where(p=>p.SupplierId==item.Id).ToList();
                // Always set, so a supplier with no users gets an empty list rather than null.
                supplierData.SupplierUserInfo = new List<SupplierUserInfo>();
                userInfoList.ForEach(p =>
                {
                    var userInfo = new SupplierUserInfo();
                    userInfo.Id = p.Id;
                    userInfo.SupplierId = p.SupplierId;
                    userInfo.UserId = p.UserId;
                    userInfo.UserCode = p.UserCode;
                    supplierData.SupplierUserInfo.Add(userInfo);
                });
            }
            return supplierInfoList;
        }
    }
}
