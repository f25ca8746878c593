/*
 * Defines the stored prenatal preparation checklist item. It is a root entity that references a
 * Process by id and holds a confirming department, a confirmation item, a standard and a
 * confirmation category. Each field is a registered managed property read and written through
 * GetProperty/SetProperty. ProcessCode and ProcessName are view properties read through the
 * referenced Process and have no setter. PrenatalPreparaConfig maps the registered properties onto
 * table PRENATAL_PREPARA, and PrenatalPreparaCriteria is named as the condition query type.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.PrenatalPreparas.Controllers;
using CYVIVO.MES.PrenatalPreparas.Enums;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Tech.Processs;
using System;
using System.Linq.Expressions;

namespace CYVIVO.MES.PrenatalPreparas
{
    [Serializable]
    [RootEntity]
    [CYVIVO.MetaModel.ConditionQueryType(typeof(PrenatalPreparaCriteria))]
    [Label("产前准备清单")]
    public class PrenatalPrepara : DataEntity
    {
        /// <summary>
        /// Holds the Process reference as a double id; the getter casts the stored value, and
        /// ProcessProperty below is registered on top of this id property.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<PrenatalPrepara>.RegisterRefId(i => i.ProcessId, ReferenceType.Independence);
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        public static readonly RefEntityProperty<Process> ProcessProperty = P<PrenatalPrepara>.RegisterRef(i => i.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 工序编码
        /// </summary>
        [Label("工序编码")]
        public static readonly Property<string> ProcessCodeProperty = P<PrenatalPrepara>.RegisterView(e => e.ProcessCode, p => p.Process.Code);
        /// <summary>
        /// Read-only view of the referenced process's Code, registered from p.Process.Code, so it
        /// has no setter.
        /// </summary>
        public string ProcessCode
        {
            get { return GetProperty(ProcessCodeProperty); }
        }

        /// <summary>
        /// 工序名称
        /// </summary>
        [Label("工序名称")]
        public static readonly Property<string> ProcessNameProperty = P<PrenatalPrepara>.RegisterView(e => e.ProcessName, p => p.Process.Name);
        /// <summary>
        /// Read-only view of the referenced process's Name; the import matches processes by this
        /// same Name.
        /// </summary>
        public string ProcessName
        {
            get { return GetProperty(ProcessNameProperty); }
        }

        /// <summary>
        /// 部门
        /// </summary>
        [Label("确认部门")]
        public static readonly Property<ConfirmEnterpriseEnum> ConfirmEnterpriseProperty = P<PrenatalPrepara>.Register(e => e.ConfirmEnterprise);
        /// <summary>
        /// The import sets this from the label dictionary that ImportPrenatalPreparaHandle builds
        /// while validating.
        /// </summary>
        public ConfirmEnterpriseEnum ConfirmEnterprise
        {
            get { return GetProperty(ConfirmEnterpriseProperty); }
            set { this.SetProperty(ConfirmEnterpriseProperty, value); }
        }

        /// <summary>
        /// 确认项目
        /// </summary>
        [Label("确认项目")]
        public static readonly Property<string> ConfirmProjectProperty = P<PrenatalPrepara>.Register(e => e.ConfirmProject);
        public string ConfirmProject
        {
            get { return GetProperty(ConfirmProjectProperty); }
            set { this.SetProperty(ConfirmProjectProperty, value); }
        }

        /// <summary>
        /// 标准
        /// </summary>
        [Label("标准")]
        public static readonly Property<string> StandardProperty = P<PrenatalPrepara>.Register(e => e.Standard);
        public string Standard
        {
            get { return GetProperty(StandardProperty); }
            set { this.SetProperty(StandardProperty, value); }
        }

        /// <summary>
        /// 类型
        /// </summary>
        [Label("确认类别")]
        public static readonly Property<ConnfirmTypeEnum> ConfirmTypeProperty = P<PrenatalPrepara>.Register(e => e.ConfirmType);
        /// <summary>
        /// Typed by ConnfirmTypeEnum, the same enum the import checks the 确认类别 column against.
        /// </summary>
        public ConnfirmTypeEnum ConfirmType
        {
            get { return GetProperty(ConfirmTypeProperty); }
            set { this.SetProperty(ConfirmTypeProperty, value); }
        }
    }

    internal class PrenatalPreparaConfig : EntityConfig<PrenatalPrepara>
    {
        /// <summary>
        /// MapAllProperties maps every registered property of the entity, so a newly registered
        /// property is mapped as well.
        /// </summary>
        protected override void ConfigMeta()
        {
            this.Meta.MapTable("PRENATAL_PREPARA").MapAllProperties()
                .EnablePhantoms();
        }
    }
}
