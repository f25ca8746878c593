/*
 * Query criteria for prenatal preparation lists, filtering by process, confirming department and
 * confirmation item; the entity names this type as its condition query type. Fetch hands the whole
 * criteria object to the controller's list query, where the filtering is done.
 */
using CYVIVO.ZENNOTIA.BaseData.Enums;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.PrenatalPreparas.Controllers;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using System;
using System.Linq.Expressions;
using CYVIVO.Tech.Processs;

namespace CYVIVO.MES.PrenatalPreparas
{
    [Serializable]
    [QueryEntity]
    public class PrenatalPreparaCriteria : Criteria
    {
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<PrenatalPreparaCriteria>.RegisterRefId(i => i.ProcessId, ReferenceType.Independence);
        /// <summary>
        /// Nullable, unlike the entity's double ProcessId, so the criteria can hold no process.
        /// </summary>
        public double? ProcessId
        {
            get { return (double?)GetRefId(ProcessIdProperty); }
            set { SetRefId(ProcessIdProperty, value); }
        }

        /// <summary>
        /// 工序
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<PrenatalPreparaCriteria>.RegisterRef(i => i.Process, ProcessIdProperty);
        public Process Process
        {
            get { return GetRefEntity(ProcessProperty); }
            set { SetRefEntity(ProcessProperty, value); }
        }

        /// <summary>
        /// 部门
        /// </summary>
        [Label("确认部门")]
        public static readonly Property<ConfirmEnterpriseEnum?> ConfirmEnterpriseProperty = P<PrenatalPreparaCriteria>.Register(e => e.ConfirmEnterprise);
        /// <summary>
        /// Also nullable, so a department can be left unset.
        /// </summary>
        public ConfirmEnterpriseEnum? ConfirmEnterprise
        {
            get { return GetProperty(ConfirmEnterpriseProperty); }
            set { this.SetProperty(ConfirmEnterpriseProperty, value); }
        }

        /// <summary>
        /// 项目
        /// </summary>
        [Label("确认项目")]
        public static readonly Property<string> ConfirmProjectProperty = P<PrenatalPreparaCriteria>.Register(e => e.ConfirmProject);
        public string ConfirmProject
        {
            get { return GetProperty(ConfirmProjectProperty); }
            set { this.SetProperty(ConfirmProjectProperty, value); }
        }

        /// <summary>
        /// Resolves the controller on each call and passes this criteria object to
        /// GetPrenatalPreparaList.
        /// </summary>
        protected override EntityList Fetch()
        {
            var ctrler = AppRuntime.Service.Resolve<PrenatalPreparaController>();
            return ctrler.GetPrenatalPreparaList(this);
        }
    }
}
