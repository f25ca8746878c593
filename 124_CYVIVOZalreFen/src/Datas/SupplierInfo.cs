/*
 * Carries supplier master data as SupplierInfoData, with contact details, source type and portal
 * flag. It also holds a list of SupplierUserInfo rows that link the supplier to users by
 * SupplierId and UserId. Both classes carry Serializable. Binary serialization of SupplierInfoData
 * also serializes the nested list, so the element type needs the attribute too.
 */
using CYVIVO.Common;
using CYVIVO.Domain;
using System;
using System.Collections.Generic;

namespace CYVIVO.ZalreFen.Datas
{
    [Serializable]
    public class SupplierInfoData
    {

        public double Id { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Type is a free string rather than an enum, so any value passes through unchecked.
        /// </summary>
        public string Type { get; set; }

        public State State { get; set; }

        /// <summary>
        /// 供应商简称
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// 英文供应商名称
        /// </summary>
        public string EnglishName { get; set; }

        /// <summary>
        /// 国籍或地区
        /// </summary>
        public string Region { get; set; }

        /// <summary>
        /// 税号
        /// </summary>
        public string DutyParagraph { get; set; }

        /// <summary>
        /// 联系人
        /// </summary>
        public string Contacts { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string ContaceNumber { get; set; }

        /// <summary>
        /// 联系地址
        /// </summary>
        public string ContactAddress { get; set; }

        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string EMail { get; set; }

        /// <summary>
        /// 邮编
        /// </summary>
        public string ZipCode { get; set; }

        /// <summary>
        /// 来源类型
        /// </summary>
        public SourceType SourceType { get; set; }


        /// <summary>
        /// IsPortal defaults to false. FEvtatroCgxdId is nullable and stays null when absent, and
        /// its code is set separately.
        /// </summary>
        public bool IsPortal { get; set; }

        public double? FEvtatroCgxdId { get; set; }
        public string FEvtatroCgxdCode { get; set; }

        public DateTime UpdateDate { get; set; }


        /// <summary>
        /// SupplierUserInfo is null until assigned, so a null list and an empty list are different
        /// states to a reader.
        /// </summary>
        public List<SupplierUserInfo> SupplierUserInfo { get; set; }

    }
    [Serializable]
    public class SupplierUserInfo
    {
        public double Id { get; set; }

        public double SupplierId { get; set; }

        public double UserId { get; set; }

        public string UserCode { get; set; }

    }
}
