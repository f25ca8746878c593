/*
 * Defines a persisted signature record whose public properties read and write their values through
 * static descriptors registered with P<SignatureRecord>, so the DataEntity base class holds the
 * data instead of backing fields. Two employee references, the operator and the signer, are each
 * stored as an id property plus a navigation property bound to that id. Four read-only view
 * properties reach through those references for each employee's code and name. The other strings,
 * the model id and the signature time describe what was signed and how. SignatureRecordConfig maps
 * the registered properties to the SIGN_REC table and enables phantoms for the entity.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;

namespace CYVIVO.Common.Signature
{
    /// <summary>
    /// 签名记录
    /// </summary>
    [RootEntity]
    [CriteriaQuery]
    [Label("签名记录")]
    [DisplayMember("TraceId")]
    [Serializable]
    public class SignatureRecord : DataEntity
    {
        #region Properties
        /// <summary>
        /// The class-level DisplayMember attribute names this property by the string "TraceId", so
        /// renaming the property also means changing that attribute.
        /// </summary>
        public string TraceId
        {
            get
            {
                return this.GetProperty(TraceIdProperty);
            }
            set
            {
                this.SetProperty(TraceIdProperty, value);
            }
        }
        /// <summary>
        /// Each descriptor is built from a lambda naming its own property, and that property's
        /// getter and setter pass the same descriptor back to GetProperty and SetProperty; pointing
        /// an accessor at another descriptor would make it read or write a different field.
        /// </summary>
        [Label("追踪码")]
        public static readonly Property<string> TraceIdProperty = P<SignatureRecord>.Register(e => e.TraceId);

        /// <summary>
        /// The stored reference id is cast to double here, so ids of referenced employees are
        /// handled as double values throughout this entity.
        /// </summary>
        public double OperatorById
        {
            get
            {
                return (double)this.GetRefId(OperatorByIdProperty);
            }
            set
            {
                this.SetRefId(OperatorByIdProperty, value);
            }
        }
        /// <summary>
        /// Registered with ReferenceType.Normal; OperatorByProperty below is bound to this id
        /// descriptor, so the id and the navigation property describe one reference.
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperatorByIdProperty = P<SignatureRecord>.RegisterRefId(e => e.OperatorById, ReferenceType.Normal);
        /// <summary>
        /// Resolves the Employee for the current OperatorById through GetRefEntity, and assigning
        /// an employee goes through SetRefEntity on the same reference descriptor.
        /// </summary>
        public CYVIVO.Common.Employees.Employee OperatorBy
        {
            get
            {
                return this.GetRefEntity<CYVIVO.Common.Employees.Employee>(OperatorByProperty);
            }
            set
            {
                this.SetRefEntity(OperatorByProperty, value);
            }
        }
        /// <summary>
        /// RegisterRef receives OperatorByIdProperty as its id, pairing this navigation property
        /// with that id; the OperatorByCode and OperatorByName view paths further down navigate
        /// through this property.
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> OperatorByProperty = P<SignatureRecord>.RegisterRef(e => e.OperatorBy, OperatorByIdProperty);

        /// <summary>
        /// The signer reference repeats the operator pattern: a double id registered with
        /// ReferenceType.Normal plus an Employee navigation property bound to it, so one record can
        /// name two different employees.
        /// </summary>
        public double SignatureById
        {
            get
            {
                return (double)this.GetRefId(SignatureByIdProperty);
            }
            set
            {
                this.SetRefId(SignatureByIdProperty, value);
            }
        }
        [Label("签名人")]
        public static readonly IRefIdProperty SignatureByIdProperty = P<SignatureRecord>.RegisterRefId(e => e.SignatureById, ReferenceType.Normal);
        public CYVIVO.Common.Employees.Employee SignatureBy
        {
            get
            {
                return this.GetRefEntity<CYVIVO.Common.Employees.Employee>(SignatureByProperty);
            }
            set
            {
                this.SetRefEntity(SignatureByProperty, value);
            }
        }
        public static readonly RefEntityProperty<CYVIVO.Common.Employees.Employee> SignatureByProperty = P<SignatureRecord>.RegisterRef(e => e.SignatureBy, SignatureByIdProperty);

        /// <summary>
        /// ModelType, ModelName, TableName, DisplayMember and DisplayMemberValue are plain strings
        /// with no reference registration, so nothing in this class ties them to a real type or
        /// table; they hold whatever the creating code writes.
        /// </summary>
        public string ModelType
        {
            get
            {
                return this.GetProperty(ModelTypeProperty);
            }
            set
            {
                this.SetProperty(ModelTypeProperty, value);
            }
        }
        [Label("模型类型")]
        public static readonly Property<string> ModelTypeProperty = P<SignatureRecord>.Register(e => e.ModelType);

        public string ModelName
        {
            get
            {
                return this.GetProperty(ModelNameProperty);
            }
            set
            {
                this.SetProperty(ModelNameProperty, value);
            }
        }
        [Label("模型名称")]
        public static readonly Property<string> ModelNameProperty = P<SignatureRecord>.Register(e => e.ModelName);

        public string TableName
        {
            get
            {
                return this.GetProperty(TableNameProperty);
            }
            set
            {
                this.SetProperty(TableNameProperty, value);
            }
        }
        [Label("表名")]
        public static readonly Property<string> TableNameProperty = P<SignatureRecord>.Register(e => e.TableName);

        public string DisplayMember
        {
            get
            {
                return this.GetProperty(DisplayMemberProperty);
            }
            set
            {
                this.SetProperty(DisplayMemberProperty, value);
            }
        }
        [Label("主属性")]
        public static readonly Property<string> DisplayMemberProperty = P<SignatureRecord>.Register(e => e.DisplayMember);

        public string DisplayMemberValue
        {
            get
            {
                return this.GetProperty(DisplayMemberValueProperty);
            }
            set
            {
                this.SetProperty(DisplayMemberValueProperty, value);
            }
        }
        [Label("主属性值")]
        public static readonly Property<string> DisplayMemberValueProperty = P<SignatureRecord>.Register(e => e.DisplayMemberValue);

        /// <summary>
        /// ModelId is registered with Register rather than RegisterRefId, so unlike the employee
        /// ids it is a plain double with no navigation property to the record it identifies.
        /// </summary>
        public double ModelId
        {
            get
            {
                return this.GetProperty(ModelIdProperty);
            }
            set
            {
                this.SetProperty(ModelIdProperty, value);
            }
        }
        [Label("模型ID")]
        public static readonly Property<double> ModelIdProperty = P<SignatureRecord>.Register(e => e.ModelId);

        /// <summary>
        /// Declared as a non-nullable DateTime, so this property cannot express an absent signature
        /// time.
        /// </summary>
        public DateTime SignatureTime
        {
            get
            {
                return this.GetProperty(SignatureTimeProperty);
            }
            set
            {
                this.SetProperty(SignatureTimeProperty, value);
            }
        }
        [Label("签名时间")]
        public static readonly Property<DateTime> SignatureTimeProperty = P<SignatureRecord>.Register(e => e.SignatureTime);

        public string SignatureType
        {
            get
            {
                return this.GetProperty(SignatureTypeProperty);
            }
            set
            {
                this.SetProperty(SignatureTypeProperty, value);
            }
        }
        [Label("签名类型")]
        public static readonly Property<string> SignatureTypeProperty = P<SignatureRecord>.Register(e => e.SignatureType);

        /// <summary>
        /// Content has no length or format rule declared in this class; any string that is set is
        /// stored as is.
        /// </summary>
        public string Content
        {
            get
            {
                return this.GetProperty(ContentProperty);
            }
            set
            {
                this.SetProperty(ContentProperty, value);
            }
        }
        [Label("内容")]
        public static readonly Property<string> ContentProperty = P<SignatureRecord>.Register(e => e.Content);

        /// <summary>
        /// CommandName and CommandClass are two separate strings registered independently, so this
        /// class keeps neither one in step with the other.
        /// </summary>
        public string CommandName
        {
            get
            {
                return this.GetProperty(CommandNameProperty);
            }
            set
            {
                this.SetProperty(CommandNameProperty, value);
            }
        }
        [Label("命令名称")]
        public static readonly Property<string> CommandNameProperty = P<SignatureRecord>.Register(e => e.CommandName);

        public string CommandClass
        {
            get
            {
                return this.GetProperty(CommandClassProperty);
            }
            set
            {
                this.SetProperty(CommandClassProperty, value);
            }
        }
        [Label("命令类")]
        public static readonly Property<string> CommandClassProperty = P<SignatureRecord>.Register(e => e.CommandClass);

        /// <summary>
        /// ModuleKey and ScopeKey use their own property names as labels and, like the other text
        /// fields, carry no validation here.
        /// </summary>
        public string ModuleKey
        {
            get
            {
                return this.GetProperty(ModuleKeyProperty);
            }
            set
            {
                this.SetProperty(ModuleKeyProperty, value);
            }
        }
        [Label("ModuleKey")]
        public static readonly Property<string> ModuleKeyProperty = P<SignatureRecord>.Register(e => e.ModuleKey);

        public string ScopeKey
        {
            get
            {
                return this.GetProperty(ScopeKeyProperty);
            }
            set
            {
                this.SetProperty(ScopeKeyProperty, value);
            }
        }
        [Label("ScopeKey")]
        public static readonly Property<string> ScopeKeyProperty = P<SignatureRecord>.Register(e => e.ScopeKey);

        /// <summary>
        /// View properties have a getter only; their values come from the path lambda passed to
        /// RegisterView rather than from SetProperty, so they cannot be assigned on this entity.
        /// </summary>
        public string OperatorByCode
        {
            get
            {
                return this.GetProperty(OperatorByCodeProperty);
            }
        }
        /// <summary>
        /// The path p =&gt; p.OperatorBy.Code reads Code from the Employee behind
        /// OperatorByProperty, so this value follows whatever OperatorById points to.
        /// </summary>
        [Label("操作人编码")]
        public static readonly Property<string> OperatorByCodeProperty = P<SignatureRecord>.RegisterView(e => e.OperatorByCode, p => p.OperatorBy.Code);

        public string OperatorByName
        {
            get
            {
                return this.GetProperty(OperatorByNameProperty);
            }
        }
        [Label("操作人名称")]
        public static readonly Property<string> OperatorByNameProperty = P<SignatureRecord>.RegisterView(e => e.OperatorByName, p => p.OperatorBy.Name);

        public string SignatureByCode
        {
            get
            {
                return this.GetProperty(SignatureByCodeProperty);
            }
        }
        /// <summary>
        /// Same pattern for the signer: the path goes through SignatureBy instead of OperatorBy,
        /// and the code and name views differ only in the Employee member at the end of the path.
        /// </summary>
        [Label("签名人编码")]
        public static readonly Property<string> SignatureByCodeProperty = P<SignatureRecord>.RegisterView(e => e.SignatureByCode, p => p.SignatureBy.Code);

        public string SignatureByName
        {
            get
            {
                return this.GetProperty(SignatureByNameProperty);
            }
        }
        [Label("签名人名称")]
        public static readonly Property<string> SignatureByNameProperty = P<SignatureRecord>.RegisterView(e => e.SignatureByName, p => p.SignatureBy.Name);

        #endregion /Properties
    }
    /// <summary>
    /// Supplies the mapping metadata for SignatureRecord; being internal, it is visible only inside
    /// this assembly.
    /// </summary>
    internal class SignatureRecordConfig : CYVIVO.MetaModel.EntityConfig<SignatureRecord>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the registered properties to SIGN_REC with no per-property
            // mapping here, so a property added above needs no edit to this config to be mapped.
            this.Meta.MapTable("SIGN_REC").MapAllProperties();
            // Phantom support is switched on for this entity's metadata after the table mapping,
            // within the same ConfigMeta call.
            this.Meta.EnablePhantoms();
        }
    }
}
