/*
 * Defines a child entity that names one file belonging to a Programfile. ProgramfileId is
 * registered as a Parent reference, and the Programfile property resolves the entity over that
 * same id. The config maps every property and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.Programfiles
{
    /// <summary>
    /// 程序文件明细（程序文件下的单个文件）
    /// </summary>
    [ChildEntity]
    [Serializable]
    [Label("程序文件明细")]
    public class ProgramfileDetail : DataEntity
    {
        /// <summary>
        /// 程序文件
        /// </summary>
        public static readonly IRefIdProperty ProgramfileIdProperty =
            P<ProgramfileDetail>.RegisterRefId(e => e.ProgramfileId, ReferenceType.Parent);
        /// <summary>
        /// This is the stored parent id. It is non-nullable, so every detail points at a
        /// Programfile id.
        /// </summary>
        public double ProgramfileId
        {
            get { return (double)GetRefId(ProgramfileIdProperty); }
            set { SetRefId(ProgramfileIdProperty, value); }
        }

        /// <summary>
        /// This is registered over ProgramfileIdProperty, so it reads and writes the same reference
        /// as ProgramfileId.
        /// </summary>
        public static readonly RefEntityProperty<Programfile> ProgramfileProperty =
            P<ProgramfileDetail>.RegisterRef(e => e.Programfile, ProgramfileIdProperty);
        /// <summary>
        /// 程序文件
        /// </summary>
        public Programfile Programfile
        {
            get { return GetRefEntity(ProgramfileProperty); }
            set { SetRefEntity(ProgramfileProperty, value); }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        [Label("文件名称")]
        public static readonly Property<string> NameProperty = P<ProgramfileDetail>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }

    /// <summary>
    /// MapTable is called without a table name here, unlike the RoutingBom configs, which name
    /// their tables.
    /// </summary>
    internal class ProgramfileDetailConfig : EntityConfig<ProgramfileDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
            // Phantoms are enabled here, as in ProgramfileRecordConfig and the RoutingBom configs,
            // but not in ProductRoutingConfig or RoutingSettingConfig.
            Meta.EnablePhantoms();
        }
    }
}
