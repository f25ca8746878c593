/*
 * Defines a persistent child entity for one process step of a PFMEA element. It holds a process
 * code, a name, equipment, a remark, a load flag and two references. ProcessFmeaElementId is
 * registered with ReferenceType.Parent, which ties each step to a ProcessFmeaElement. ProcessId is
 * an ordinary reference to a Process and may be empty. Every property reads and writes only
 * through its static registration, and the four text labels match the import headers in
 * ProcessDetailHandle.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;

namespace CYVIVO.FMEA.ProcessFmea
{
    /// <summary>
    /// PFMEA过程表
    /// </summary>
    [Serializable]
    [ChildEntity]
    [DisplayMember("ProcessCode")]
    [Label("PFMEA过程步骤")]
    public class ProcessFmeaDetail : DataEntity
    {
        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty =
            P<ProcessFmeaDetail>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Default);
        /// <summary>
        /// 工序
        /// </summary>
        public double? ProcessId
        {
            // The cast to double? lets an unset process reference read as null.
            get { return (double?)this.GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }


        /// <summary>
        /// 工序（工序查看）
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty =
            P<ProcessFmeaDetail>.RegisterRef(e => e.Process, ProcessIdProperty);
        /// <summary>
        /// 工序（工序查看）
        /// </summary>
        public Process Process
        {
            // Reads and writes the Process entity through ProcessProperty. That property is
            // registered against ProcessIdProperty, so it names the same reference as ProcessId.
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 元素
        /// </summary>
        [Label("元素")]
        public static readonly IRefIdProperty ProcessFmeaElementIdProperty =
            P<ProcessFmeaDetail>.RegisterRefId<double>(e => e.ProcessFmeaElementId, ReferenceType.Parent);
        /// <summary>
        /// 元素
        /// </summary>
        public double ProcessFmeaElementId
        {
            // Unlike ProcessId, this casts to a non-nullable double. Reading it before the parent
            // id has a value would fail on the unboxing cast.
            get { return (double)this.GetRefId(ProcessFmeaElementIdProperty); }
            set { this.SetRefId(ProcessFmeaElementIdProperty, value); }
        }


        /// <summary>
        /// 元素（元素查看）
        /// </summary>
        public static readonly RefEntityProperty<ProcessFmeaElement> ProcessFmeaElementProperty =
            P<ProcessFmeaDetail>.RegisterRef(e => e.ProcessFmeaElement, ProcessFmeaElementIdProperty);
        /// <summary>
        /// 元素（元素查看）
        /// </summary>
        public ProcessFmeaElement ProcessFmeaElement
        {
            // Gives the owning element as an entity, resolved through
            // ProcessFmeaElementIdProperty, the Parent-type reference.
            get { return this.GetRefEntity(ProcessFmeaElementProperty); }
            set { this.SetRefEntity(ProcessFmeaElementProperty, value); }
        }

        /// <summary>
        /// 过程编号
        /// </summary>
        [Label("过程编号")]
        public static readonly Property<string> ProcessCodeProperty =
            P<ProcessFmeaDetail>.Register(e => e.ProcessCode);
        /// <summary>
        /// 过程编号
        /// </summary>
        public string ProcessCode
        {
            // ProcessCode is the display member and must be unique within one element under
            // ProcessFmeaDetailRule. ProcessDetailHandle checks imported codes against the stored
            // codes.
            get { return this.GetProperty(ProcessCodeProperty); }
            set { this.SetProperty(ProcessCodeProperty, value); }
        }

        /// <summary>
        /// 过程名称/步骤
        /// </summary>
        [Label("过程名称/步骤")]
        public static readonly Property<string> ProcessNameProperty =
            P<ProcessFmeaDetail>.Register(e => e.ProcessName);
        /// <summary>
        /// 过程名称/步骤
        /// </summary>
        public string ProcessName
        {
            // The duplicate rule does not cover the name. Even so, ProcessFmeaDetailDao.Get looks
            // up a step by element id plus this name, and ProcessDetailHandle rejects imported
            // names already stored under the element.
            get { return this.GetProperty(ProcessNameProperty); }
            set { this.SetProperty(ProcessNameProperty, value); }
        }

        /// <summary>
        /// 设备/工装
        /// </summary>
        [Label("设备/工装")]
        public static readonly Property<string> EquipNameProperty =
            P<ProcessFmeaDetail>.Register(e => e.EquipName);
        /// <summary>
        /// 设备/工装
        /// </summary>
        public string EquipName
        {
            // Free text that comes from the equipment/tooling import column. The import handler
            // registers no validator for it, nor for the remark below.
            get { return this.GetProperty(EquipNameProperty); }
            set { this.SetProperty(EquipNameProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty =
            P<ProcessFmeaDetail>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// 是否加载
        /// </summary>
        [Label("是否加载")]
        public static readonly Property<bool> IsLoadProperty =
            P<ProcessFmeaDetail>.Register(e => e.IsLoad);
        /// <summary>
        /// 是否加载
        /// </summary>
        public bool IsLoad
        {
            get { return this.GetProperty(IsLoadProperty); }
            set { this.SetProperty(IsLoadProperty, value); }
        }

    }
}
