/*
 * Defines a child entity that logs one operation on a Programfile. It holds the parent id,
 * registered as a Parent reference, with a navigation property over it, and the kind of operation.
 * Its config maps every property and enables phantoms, the same as ProgramfileDetail.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Programfiles
{
    /// <summary>
    /// 程序文件操作记录（创建、下载、删除；操作人与时间取创建信息）
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("程序文件操作记录")]
    public class ProgramfileRecord : DataEntity
    {
        /// <summary>
        /// 程序文件
        /// </summary>
        public static readonly IRefIdProperty ProgramfileIdProperty =
            P<ProgramfileRecord>.RegisterRefId(e => e.ProgramfileId, ReferenceType.Parent);
        /// <summary>
        /// This is the non-nullable parent id, read with a cast from GetRefId.
        /// </summary>
        public double ProgramfileId
        {
            get { return (double)GetRefId(ProgramfileIdProperty); }
            set { SetRefId(ProgramfileIdProperty, value); }
        }

        /// <summary>
        /// This shares ProgramfileIdProperty with ProgramfileId, so both describe one reference.
        /// </summary>
        public static readonly RefEntityProperty<Programfile> ProgramfileProperty =
            P<ProgramfileRecord>.RegisterRef(e => e.Programfile, ProgramfileIdProperty);
        /// <summary>
        /// 程序文件
        /// </summary>
        public Programfile Programfile
        {
            get { return GetRefEntity(ProgramfileProperty); }
            set { SetRefEntity(ProgramfileProperty, value); }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OperationType> OperationTypeProperty = P<ProgramfileRecord>.Register(e => e.OperationType);
        /// <summary>
        /// This property uses OperationType, which is a different type from the
        /// StationProgramOperationType that ProgramfileController writes into StationProgramRecord.
        /// </summary>
        public OperationType OperationType
        {
            get { return GetProperty(OperationTypeProperty); }
            set { SetProperty(OperationTypeProperty, value); }
        }
    }

    internal class ProgramfileRecordConfig : EntityConfig<ProgramfileRecord>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
            // Phantoms are enabled, as for ProgramfileDetail.
            Meta.EnablePhantoms();
        }
    }
}
