/*
 * Query criteria for production notes: a caller fills in note number, contract number and machine,
 * and Fetch hands the whole object to ProductionNoteController.GetList to obtain the matching
 * EntityList. Each value is kept through its static registered property rather than a field. The
 * machine appears both as a nullable id and as a WipResource reference bound to that id.
 */
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Domain;
using EntityList = CYVIVO.Domain.EntityList;
using CYVIVO.Resources.WipResources;

namespace CYVIVO.MES.ProductionNotes
{
    /// <summary>
    /// 通知单号查询实体
    /// </summary>
    [Serializable]
    [Label("生产通知单号查询实体")]
    [QueryEntity]
    public class ProductionNoteCriteria : Criteria
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ProductionNoteCriteria() { }

        /// <summary>
        /// 通知单号段
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoProperty = P<ProductionNoteCriteria>.Register(e => e.No);
        /// <summary>
        /// 通知单号段
        /// </summary>
        public string No
        {
            // Reads and writes go through NoProperty, so the value lives in the framework's
            // property store and not in a field of this class.
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 合同号段
        /// </summary>
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<ProductionNoteCriteria>.Register(e => e.ContractNo);
        /// <summary>
        /// 合同号段
        /// </summary>
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }
        /// <summary>
        /// 机台号段(外键)
        /// </summary>
        [Label("机台号")]
        public static readonly IRefIdProperty MachineIdProperty = P<ProductionNoteCriteria>.RegisterRefId(e => e.MachineId);
        /// <summary>
        /// 机台号段(外键)
        /// </summary>
        public double? MachineId
        {
            // Uses the nullable id accessors to match the double? type, so the criteria can carry
            // no machine id at all.
            get { return this.GetRefNullableId(MachineIdProperty); }
            set { this.SetRefNullableId(MachineIdProperty, value); }
        }
        /// <summary>
        /// 机台号段
        /// </summary>
        [Label("机台号")]
        public static readonly RefEntityProperty<WipResource> MachineProperty = P<ProductionNoteCriteria>.RegisterRef(e => e.Machine, MachineIdProperty);
        /// <summary>
        /// 机台号段
        /// </summary>
        public WipResource Machine
        {
            // MachineProperty was registered with MachineIdProperty, so this entity and MachineId
            // describe the same reference.
            get { return GetRefEntity(MachineProperty); }
            set { SetRefEntity(MachineProperty, value); }
        }
        /// <summary>
        /// 执行
        /// </summary>
        /// <returns></returns>
        protected override EntityList Fetch()
        {
            // The service container supplies the controller, and passing this lets GetList read
            // every criteria value set above.
            return AppRuntime.Service.Resolve<ProductionNoteController>().GetList(this);
        }
    }
}
