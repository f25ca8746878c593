/*
 * Declares a root entity that ties one process to one cost center, and a config that maps both
 * references to the PROC_COST_CENTER table. Each reference is registered as a pair: an id property
 * and an entity property bound to that id. The CLR properties below read and write through those
 * registrations.
 */
using CYVIVO.ZENNOTIA.BaseData.CostCenters;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.Tech.Processs {
	/// <summary>
	/// 工序成本中心
	/// </summary>
    [Serializable]
    [RootEntity]
    public class ProcessCostCenter : DataEntity {

		#region Property
		/// <summary>
		/// 工序
		/// </summary>
		[Label("工序")]
		public static readonly IRefIdProperty ProcessIdProperty = P<ProcessCostCenter>.RegisterRefId<double>(e => e.ProcessId, ReferenceType.Association);
		/// <summary>
		/// Bound to ProcessIdProperty, so the loaded Process and ProcessId describe the same
		/// reference.
		/// </summary>
		public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessCostCenter>.RegisterRef<Process>(e => e.Process, ProcessIdProperty);
		/// <summary>
		/// 成本中心
		/// </summary>
		[Label("成本中心")]
		public static readonly IRefIdProperty CostCenterIdProperty = P<ProcessCostCenter>.RegisterRefId<double>(e => e.CostCenterId, ReferenceType.Normal);
		public static readonly RefEntityProperty<CostCenter> CostCenterProperty = P<ProcessCostCenter>.RegisterRef<CostCenter>(e => e.CostCenter, CostCenterIdProperty);
        #endregion

        /// <summary>
        /// Reads the stored reference id and casts it to double, the type the id property was
        /// registered with.
        /// </summary>
        public double ProcessId
        {
            get { return (double)GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty, value); }
        }
        public Process Process
        {
            get { return this.GetRefEntity(ProcessProperty); }
            set { this.SetRefEntity(ProcessProperty, value); }
        }
        public double CostCenterId
        {
            get { return (double)GetRefId(CostCenterIdProperty); }
            set { this.SetRefId(CostCenterIdProperty, value); }
        }
        public CostCenter CostCenter
        {
            get { return this.GetRefEntity(CostCenterProperty); }
            set { this.SetRefEntity(CostCenterProperty, value); }
        }
    }
    /// <summary>
    /// 工序成本中心配置
    /// </summary>
    public class ProcessCostCenterConfig : EntityConfig<ProcessCostCenter>
    {
        /// <summary>
        /// 在该方法中配置实体元数据（仅运行一次）
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every registered property, including both reference ids, onto
            // columns of PROC_COST_CENTER.
            this.Meta.MapTable("PROC_COST_CENTER").MapAllProperties()
                .EnablePhantoms();
        }
    }
}
