/*
 * Defines a root entity that links a production note to a machine shared for back glue. It stores
 * two reference ids, each paired with a reference property that resolves the entity, plus two
 * read-only view columns that read the machine's code and name. ProdNoteShareMachController
 * selects these rows by ProductionNoteId. Depending on the call, it loads either the Machine
 * reference or the two view properties with them.
 */
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Diagnostics;
using System.Linq.Expressions;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.ProductionNotes.ProductNoteShareMachines
{
    [Serializable]
    [RootEntity]
    [Label("背胶共享机台")]
    public class ProductNoteShareMachine : DataEntity
    {
        /// <summary>
        /// 创建参考标识属性访问器ProductionNoteId
        /// </summary>
        [Label("生产通知单")]
        public static readonly IRefIdProperty ProductionNoteIdProperty = P<ProductNoteShareMachine>.RegisterRefId(e => e.ProductionNoteId, ReferenceType.Master);

        /// <summary>
        /// 创建参考实体属性访问器ProductionNote
        /// </summary>
        public static readonly RefEntityProperty<ProductionNote> ProductionNoteProperty = P<ProductNoteShareMachine>.RegisterRef<ProductionNote>(e => e.ProductionNote, ProductionNoteIdProperty);

        /// <summary>
        /// The getter casts the stored reference id to double. This is the same reference that
        /// ProductionNote resolves, and it is the value the controller filters on.
        /// </summary>
        public double ProductionNoteId { get { return (double)GetRefId(ProductionNoteIdProperty); } set { SetRefId(ProductionNoteIdProperty, value); } }

        /// <summary>
        /// Resolved through ProductionNoteIdProperty, so it and ProductionNoteId describe one note.
        /// </summary>
        public ProductionNote ProductionNote { get { return GetRefEntity(ProductionNoteProperty); } set { SetRefEntity(ProductionNoteProperty, value); } }
        /// <summary>
        /// 创建参考标识属性访问器MachineId
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProductNoteShareMachine>.RegisterRefId(e => e.MachineId, ReferenceType.Base);

        /// <summary>
        /// 创建参考实体属性访问器Machine
        /// </summary>
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProductNoteShareMachine>.RegisterRef<WipResource>(e => e.Machine, MachineIdProperty);

        /// <summary>
        /// The getter casts the stored id to double. GetsShareMachines follows this reference to
        /// return each WipResource.
        /// </summary>
        public double MachineId { get { return (double)GetRefId(MachineIdProperty); } set { SetRefId(MachineIdProperty, value); } }

        /// <summary>
        /// MachineCodeView and MachineNameView read Code and Name through this reference and have
        /// no setters, so changing the machine is the only way to change them.
        /// </summary>
        public WipResource Machine { get { return GetRefEntity(MachineProperty); } set { SetRefEntity(MachineProperty, value); } }
            
        /// <summary>
        /// 创建属性访问器MachineCodeView
        /// </summary>
        [Label("机台号编码")]
        public static readonly Property<string> MachineCodeViewProperty = P<ProductNoteShareMachine>.RegisterView(e => e.MachineCodeView, m => m.Machine.Code);

        /// <summary>
        /// 机台号编码
        /// </summary>
        public string MachineCodeView { get { return GetProperty(MachineCodeViewProperty); } }

        /// <summary>
        /// 创建属性访问器MachineNameView
        /// </summary>
        [Label("机台名称")]
        public static readonly Property<string> MachineNameViewProperty = P<ProductNoteShareMachine>.RegisterView(e => e.MachineNameView, m => m.Machine.Name);

        /// <summary>
        /// 机台名称
        /// </summary>
        public string MachineNameView { get { return GetProperty(MachineNameViewProperty); } }

    }

}
