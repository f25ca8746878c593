/*
 * Base root entity for standard documents. It holds number, name, path, version, type, state,
 * necessity, inspection type, stock flag and document state as registered properties. The
 * protected constructor means instances are created through derived types, and it sets the initial
 * state and stock flag. Required and MaxLength attributes on the property declarations carry the
 * validation rules, and StandardDocumentBaseConfig adds nothing of its own.
 */
using CYVIVO.MetaModel;
namespace CYVIVO.QMS.Standards
{
    using CYVIVO.Core.Inspections;
    using CYVIVO.Domain;
    using CYVIVO.ObjectModel;
    using System;

    /// <summary>
    /// 标准文档
    /// </summary>
    [Serializable, RootEntity, Label("标准文档")]
    public class StandardDocumentBase : DataEntity, IStateEntity
    {
        /// <summary>记录文档基本属性记录</summary>
        protected StandardDocumentBase()
        {
            // Every newly constructed document starts as Created and in stock, so derived types
            // need not set either.
            State = State.Created;
            IsInStock = YesNo.Yes;
        }

        /// <summary>文档编号</summary>
        [Label("文档编号"), Required]
        public static readonly Property<string> DocNoProperty = P<StandardDocumentBase>.Register(e => e.DocNo);

        /// <summary>文档名</summary>
        [Label("文档名"), Required, MaxLength(26)]
        public static readonly Property<string> DocNameProperty = P<StandardDocumentBase>.Register(e => e.DocName);

        /// <summary>文档路径</summary>
        [Label("文档路径")]
        public static readonly Property<string> DocPathProperty = P<StandardDocumentBase>.Register(e => e.DocPath);

        /// <summary>文档版本</summary>
        [Label("文档版本"), Required, MaxLength(26)]
        public static readonly Property<string> VersionProperty = P<StandardDocumentBase>.Register(e => e.Version);

        /// <summary>文档类别</summary>
        [Label("文档类型"), Required]
        public static readonly Property<StandardDocumentType?> DocTypeProperty = P<StandardDocumentBase>.Register(e => e.DocType);

        /// <summary>状态</summary>
        [Label("状态")]
        public static readonly Property<State> StateProperty = P<StandardDocumentBase>.Register(e => e.State);

        /// <summary>是否必要</summary>
        [Label("是否必要"),Required]
        public static readonly Property<YesNo?> IsNecessaryProperty = P<StandardDocumentBase>.Register(e => e.IsNecessary);

        /// <summary>检验类型</summary>
        [Label("检验类型"),Required]
        public static readonly Property<InspectionType?> InspectionTypeProperty = P<StandardDocumentBase>.Register(e => e.InspectionType);

        /// <summary>是否在库</summary>
        [Label("是否在库")]
        public static readonly Property<YesNo> IsInStockProperty = P<StandardDocumentBase>.Register(e => e.IsInStock);

        /// <summary>标准文档状态</summary>
        [Label("标准文档状态")]
        public static readonly Property<StandardDocumentState> DocStateProperty = P<StandardDocumentBase>.Register(e => e.DocState);

        /// <summary>文档编号</summary>
        public string DocNo
        {
            get { return GetProperty(DocNoProperty); }
            set { SetProperty(DocNoProperty, value); }
        }

        /// <summary>文档名</summary>
        public string DocName
        {
            // Document name and version are required and capped at 26 characters by their property
            // attributes.
            get { return GetProperty(DocNameProperty); }
            set { SetProperty(DocNameProperty, value); }
        }

        /// <summary>文档路径</summary>
        public string DocPath
        {
            // Path is neither required nor length-limited here.
            get { return GetProperty(DocPathProperty); }
            set { SetProperty(DocPathProperty, value); }
        }

        /// <summary>文档版本</summary>
        public string Version
        {
            // Version is free text; nothing here checks its format, unlike the System.Version
            // parsing done for model inspection standards.
            get { return GetProperty(VersionProperty); }
            set { SetProperty(VersionProperty, value); }
        }

        /// <summary>文档类别</summary>
        public StandardDocumentType? DocType
        {
            // Document type, necessity and inspection type are nullable yet marked Required, so a
            // new document starts with no choice made and the Required check applies until each is
            // set.
            get { return GetProperty(DocTypeProperty); }
            set { SetProperty(DocTypeProperty, value); }
        }

        /// <summary>状态</summary>
        public State State
        {
            // Non-nullable State implements IStateEntity; it is separate from DocState below.
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty , value); }
        }

        /// <summary>是否必要</summary>
        public YesNo? IsNecessary
        {
            get { return GetProperty(IsNecessaryProperty); }
            set { SetProperty(IsNecessaryProperty, value); }
        }

        /// <summary>检验类型</summary>
        public InspectionType? InspectionType
        {
            get { return GetProperty(InspectionTypeProperty); }
            set { SetProperty(InspectionTypeProperty, value); }
        }

        /// <summary>是否在库</summary>
        public YesNo IsInStock
        {
            // Defaults to YesNo.Yes from the constructor.
            get { return GetProperty(IsInStockProperty); }
            set { SetProperty(IsInStockProperty, value); }
        }

        /// <summary>标准文档状态</summary>
        public StandardDocumentState DocState
        {
            // A second status, typed StandardDocumentState, kept alongside the general State;
            // nothing here ties the two together.
            get { return GetProperty(DocStateProperty); }
            set { SetProperty(DocStateProperty, value); }
        }

    }

    /// <summary>
    /// Empty configuration: it declares no mappings, validations or meta changes for the entity.
    /// </summary>
    internal class StandardDocumentBaseConfig : EntityConfig<StandardDocumentBase>
    {

    }
}
