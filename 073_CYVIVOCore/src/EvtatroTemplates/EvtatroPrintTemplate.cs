/*
 * Defines the print template entity, a root entity that holds file, entity, print-type, flow-node
 * and security-mode settings, each backed by a registered property. It can be searched through
 * criteria queries and shows FileName as its display text. A new template starts as State.Invalid,
 * and EvtatroPrintTemplateController returns only templates whose State is Valid. So a template
 * stays out of those lists until something sets its state to Valid.
 */
using CYVIVO.Common.Prints;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Core.EvtatroTemplates
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("蓝鲸打印模板")]
    [DisplayMember(nameof(FileName))]
    public class EvtatroPrintTemplate : DataEntity, IStateEntity
    {
        /// <summary>
        /// MaxLength caps the stored file name at 50 characters, while the path allows 400.
        /// </summary>
        [Label("文件名")]
        [MaxLength(50)]
        public static readonly Property<string> FileNameProperty = P<EvtatroPrintTemplate>.Register(e => e.FileName);
        public string FileName { get => GetProperty(FileNameProperty); set => SetProperty(FileNameProperty, value); }

        [Label("类型")]
        public static readonly Property<string> TypeProperty = P<EvtatroPrintTemplate>.Register(e => e.Type);
        public string Type { get => GetProperty(TypeProperty); set => SetProperty(TypeProperty, value); }

        [Label("文件路径")]
        [MaxLength(400)]
        public static readonly Property<string> FilePathProperty = P<EvtatroPrintTemplate>.Register(e => e.FilePath);
        public string FilePath { get => GetProperty(FilePathProperty); set => SetProperty(FilePathProperty, value); }

        [Label("实体类型")]
        public static readonly Property<string> EntityTypeProperty = P<EvtatroPrintTemplate>.Register(e => e.EntityType);
        public string EntityType { get => GetProperty(EntityTypeProperty); set => SetProperty(EntityTypeProperty, value); }

        /// <summary>
        /// Size is held as text rather than a number.
        /// </summary>
        [Label("大小")]
        public static readonly Property<string> SizeProperty = P<EvtatroPrintTemplate>.Register(e => e.Size);
        public string Size { get => GetProperty(SizeProperty); set => SetProperty(SizeProperty, value); }

        /// <summary>
        /// new hides the State and StateProperty inherited from the base class, so reads and writes
        /// made through this type use this template's own registered property.
        /// </summary>
        [Label("状态")]
        public static readonly new Property<State> StateProperty = P<EvtatroPrintTemplate>.Register(e => e.State);
        public new State State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }

        [Label("打印类型")]
        public static readonly Property<PrintType> PrintTypeProperty = P<EvtatroPrintTemplate>.Register(e => e.PrintType);
        public PrintType PrintType { get => GetProperty(PrintTypeProperty); set => SetProperty(PrintTypeProperty, value); }

        [Label("实体名称")]
        public static readonly Property<string> EntityNameProperty = P<EvtatroPrintTemplate>.Register(e => e.EntityName);
        public string EntityName { get => GetProperty(EntityNameProperty); set => SetProperty(EntityNameProperty, value); }

        [Label("流程节点模式")]
        public static readonly Property<string> FlowNodeModeProperty = P<EvtatroPrintTemplate>.Register(e => e.FlowNodeMode);
        public string FlowNodeMode { get => GetProperty(FlowNodeModeProperty); set => SetProperty(FlowNodeModeProperty, value); }
        [Label("防伪模式")]
        public static readonly Property<string> SecurityModeProperty = P<EvtatroPrintTemplate>.Register(e => e.SecurityMode);
        public string SecurityMode { get => GetProperty(SecurityModeProperty); set => SetProperty(SecurityModeProperty, value); }

        #region ctor

        /// <summary>
        /// Starting at Invalid keeps a freshly created template out of the controller's queries,
        /// which filter on State.Valid.
        /// </summary>
        public EvtatroPrintTemplate()
        {
            State = State.Invalid;
        }

        #endregion

    }
}
