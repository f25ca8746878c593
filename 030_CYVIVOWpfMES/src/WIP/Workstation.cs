/*
 * Describes the current work unit: operator, machine (resource), process and station. Each is a
 * nullable double id registered as a ref id with a paired entity property, so setting the id or
 * the entity moves both. Two plain lists restrict which process types and barcode types may be
 * chosen, and an empty list means no restriction. A separate plain property carries the work order
 * id used for viewing work instructions. ChangeWorkstation is a string property the detail shows
 * as the station picker button.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using CYVIVO.Resources.WipResources;
using CYVIVO.Tech.Processs;
using CYVIVO.Tech.Stations;

namespace CYVIVO.Wpf.MES.WIP
{
    /// <summary>
    /// 工作单元：当前操作员工、机台（资源）、工序与工位，以及可选工序的类型
    /// </summary>
    [Serializable]
    [RootEntity]
    public class Workstation : ViewModel
    {
        /// <summary>可选工序的类型（空时不限）</summary>
        public List<ProcessType> ProcessTypes { get; } = new List<ProcessType>();

        /// <summary>可选工序的条码类型（空时不限）</summary>
        public List<CYVIVO.Core.Barcodes.BarcodeType> BarcodeTypes { get; } = new List<CYVIVO.Core.Barcodes.BarcodeType>();

        /// <summary>查看作业指导时的工单Id</summary>
        public double? WorkerOrderId { get; set; }

        /// <summary>
        /// Registered with a double id type. Each getter casts to double? so an unset reference
        /// reads as null rather than a value.
        /// </summary>
        [Label("员工")]
        public static readonly IRefIdProperty EmployeeIdProperty = P<Workstation>.RegisterRefId<double>(e => e.EmployeeId);

        public double? EmployeeId
        {
            get { return (double?)this.GetRefNullableId(EmployeeIdProperty); }
            set { this.SetRefNullableId(EmployeeIdProperty, value); }
        }

        /// <summary>
        /// Linked to EmployeeIdProperty, so the employee entity follows whatever id is stored. The
        /// machine, process and station pairs below work the same way.
        /// </summary>
        public static readonly RefEntityProperty<Employee> EmployeeProperty = P<Workstation>.RegisterRef(e => e.Employee, EmployeeIdProperty);

        public Employee Employee
        {
            get { return this.GetRefEntity(EmployeeProperty); }
            set { this.SetRefEntity(EmployeeProperty, value); }
        }

        [Label("机台")]
        public static readonly IRefIdProperty ResourceIdProperty = P<Workstation>.RegisterRefId<double>(e => e.ResourceId);

        public double? ResourceId
        {
            get { return (double?)this.GetRefNullableId(ResourceIdProperty); }
            set { this.SetRefNullableId(ResourceIdProperty, value); }
        }

        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<Workstation>.RegisterRef(e => e.Resource, ResourceIdProperty);

        public WipResource Resource
        {
            get { return this.GetRefEntity(ResourceProperty); }
            set { this.SetRefEntity(ResourceProperty, value); }
        }

        /// <summary>
        /// MoveViewModel's loaders read this id. When it is null, their lists stay empty and
        /// ReportQty becomes 0.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<Workstation>.RegisterRefId<double>(e => e.ProcessId);

        public double? ProcessId
        {
            get { return (double?)this.GetRefNullableId(ProcessIdProperty); }
            set { this.SetRefNullableId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<Workstation>.RegisterRef(e => e.Process, ProcessIdProperty);

        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }

        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<Workstation>.RegisterRefId<double>(e => e.StationId);

        public double? StationId
        {
            get { return (double?)this.GetRefNullableId(StationIdProperty); }
            set { this.SetRefNullableId(StationIdProperty, value); }
        }

        public static readonly RefEntityProperty<Station> StationProperty = P<Workstation>.RegisterRef(e => e.Station, StationIdProperty);

        public Station Station
        {
            get { return this.GetRefEntity(StationProperty); }
            set { this.SetRefEntity(StationProperty, value); }
        }

        /// <summary>
        /// Holds a string only, with no reference behind it. In the detail view it serves as the
        /// entry point for picking another work unit.
        /// </summary>
        [Label("切换工作单元")]
        public static readonly Property<string> ChangeWorkstationProperty = P<Workstation>.Register(e => e.ChangeWorkstation);

        /// <summary>切换工作单元（明细中显示为打开工位选择器的按钮）</summary>
        public string ChangeWorkstation
        {
            get { return this.GetProperty(ChangeWorkstationProperty); }
            set { this.SetProperty(ChangeWorkstationProperty, value); }
        }
    }
}
