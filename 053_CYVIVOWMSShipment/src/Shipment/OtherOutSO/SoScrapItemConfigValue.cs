/*
 * Config value with two string settings, Employee and DepartmentList, each registered as a
 * property and mapped by Column to EMPLOYEE and DEPARTMENT_LIST.
 */
using System;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Shipment.OtherOutSO
{
    /// <summary>
    /// 其他出库单报废配置实体类
    /// </summary>
    [Serializable, RootEntity, Label("其他出库单报废配置")]
    public class SoScrapItemConfigValue : ConfigValue
    {
        /// <summary>
        /// 领料人
        /// </summary>
        [Label("领料人")]
        public static readonly Property<string> EmployeeProperty = P<SoScrapItemConfigValue>.Register(e => e.Employee);
        /// <summary>
        /// 领料人
        /// </summary>
        [Label("领料人")]
        [Column("EMPLOYEE")]
        public string Employee
        {
            // Employee holds a single string; nothing here validates it.
            get { return GetProperty(EmployeeProperty); }
            set { SetProperty(EmployeeProperty, value); }
        }
        /// <summary>
        /// 研发部门
        /// </summary>
        [Label("研发部门")]
        public static readonly Property<string> DepartmentListProperty = P<SoScrapItemConfigValue>.Register(e => e.DepartmentList);
        /// <summary>
        /// 研发部门
        /// </summary>
        [Label("研发部门")]
        [Column("DEPARTMENT_LIST")]
        public string DepartmentList
        {
            // DepartmentList is one string rather than a collection, so splitting it into
            // departments is left to its readers and no separator is defined here.
            get { return GetProperty(DepartmentListProperty); }
            set { SetProperty(DepartmentListProperty, value); }
        }
    }
}
