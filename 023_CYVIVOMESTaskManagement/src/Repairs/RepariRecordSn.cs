/*
 * Defines a serial number row owned by a RepariRecord and maps it to TM_REPART_REC_SN. Each
 * RepariRecordSn holds a parent id registered as ReferenceType.Parent, the parent entity resolved
 * from that id, and one Sn string. The config maps all properties and indexes the parent id
 * column.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using System;
using System.Linq.Expressions;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.TaskManagement.Repairs
{
    [Serializable]
    [ChildEntity]
    [Label("维修序列号")]
    public class RepariRecordSn : DataEntity
    {
        /// <summary>
        /// 维修记录Id
        /// </summary>
        [Label("维修记录")]
        public static readonly IRefIdProperty RepariRecordIdProperty = P<RepariRecordSn>.RegisterRefId<double>(e => e.RepariRecordId, ReferenceType.Parent);
        /// <summary>
        /// Plain double because this is the parent link; each serial number row carries the id of
        /// the repair record it belongs to.
        /// </summary>
        public double RepariRecordId
        {
            get { return (double)GetRefId(RepariRecordIdProperty); }
            set { SetRefId(RepariRecordIdProperty, value); }
        }
        /// <summary>
        /// 维修记录
        /// </summary>
        public static readonly RefEntityProperty<RepariRecord> RepariRecordProperty = P<RepariRecordSn>.RegisterRef<RepariRecord>(e => e.RepariRecord, RepariRecordIdProperty);
        public RepariRecord RepariRecord
        {
            get { return GetRefEntity(RepariRecordProperty); }
            set { this.SetRefEntity(RepariRecordProperty, value); }
        }
        /// <summary>
        /// 序列号
        /// </summary>
        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<RepariRecordSn>.Register<string>(e => e.Sn);
        /// <summary>
        /// Free text serial number; no length, format or uniqueness rule is set in this class, so
        /// empty or repeated values are not rejected here.
        /// </summary>
        public string Sn
        {
            get { return GetProperty(SnProperty); }
            set { this.SetProperty(SnProperty, value); }
        }

    }

    /// <summary>
    /// 维修序列号配置类
    /// </summary>
    class RepariRecordSnConfig : EntityConfig<RepariRecordSn>
    {
        /// <summary>
        /// 映射实体的元数据
        /// </summary>      
        protected override void ConfigMeta()
        {
            Meta.MapTable("TM_REPART_REC_SN").MapAllProperties();
            Meta.Property(RepariRecordSn.RepariRecordIdProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
        }
    }

}
