/*
 * Declares the child entity that links a first-inspection bill to a process, one row per pair, and
 * its config class that maps it to table PQC_PROCESS_FIRST_BILL. Each link is a pair of registered
 * properties: a double id stored through the ref-id accessors, and an entity property registered
 * on that id property.
 */
using System;

using System.Linq.Expressions;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.QMS.Processes;
using CYVIVO.Domain;
using CYVIVO.MetaModel;



namespace CYVIVO.PQC.FirstInspBills
{
    ///<summary>
    ///首检工序关系表
    ///</summary>
    [LabelAttribute("首检单与工序关系表")]
    [ChildEntityAttribute]
    [Serializable]
    public class ProcessInFirstInspBill : DataEntity
    {
        /// <summary>
        /// 属性--ProcessId
        /// </summary>
        public static readonly IRefIdProperty ProcessIdProperty = P<ProcessInFirstInspBill>.RegisterRefId<double>(e=>e.ProcessId, ReferenceType.General);
        /// <summary>
        /// Id of the linked process; the getter casts the stored ref id to double.
        /// </summary>
        public double ProcessId
        { 
            get { return (double)GetRefId(ProcessIdProperty); }
            set { this.SetRefId(ProcessIdProperty,value); }
        }

        /// <summary>
        /// 属性--Process
        /// </summary>
        public static readonly RefEntityProperty<Process> ProcessProperty = P<ProcessInFirstInspBill>.RegisterRef<Process>(e=>e.Process,ProcessIdProperty);
        /// <summary>
        /// Entity counterpart of ProcessId; both read and write go through ProcessProperty, which
        /// is bound to ProcessIdProperty.
        /// </summary>
        public Process Process
        {
            get {return   GetRefEntity<Process>(ProcessProperty); }
            set {this.SetRefEntity(ProcessProperty, value); }
        }  
        
        /// <summary>
        /// 属性--FirstInspBillId
        /// </summary>
        public static readonly IRefIdProperty FirstInspBillIdProperty = P<ProcessInFirstInspBill>.RegisterRefId<double>(e=>e.FirstInspBillId, ReferenceType.Parent);
        /// <summary>
        /// Registered with ReferenceType.Parent, unlike ProcessId's General, which marks
        /// FirstInspBill as the owner of this child entity.
        /// </summary>
        public double FirstInspBillId
        { 
            get { return (double)GetRefId(FirstInspBillIdProperty); }
            set { this.SetRefId(FirstInspBillIdProperty,value); }
        }

        /// <summary>
        /// 属性--FirstInspBill
        /// </summary>
        public static readonly RefEntityProperty<FirstInspBill> FirstInspBillProperty = P<ProcessInFirstInspBill>.RegisterRef<FirstInspBill>(e=>e.FirstInspBill,FirstInspBillIdProperty);
        /// <summary>
        /// Bill entity resolved through FirstInspBillProperty, which is bound to
        /// FirstInspBillIdProperty.
        /// </summary>
        public FirstInspBill FirstInspBill
        {
            get {return   GetRefEntity<FirstInspBill>(FirstInspBillProperty); }
            set {this.SetRefEntity(FirstInspBillProperty, value); }
        }  
    }
}

/// <summary>
///ProcessInFirstInspBill元数据配置类
/// </summary>
namespace CYVIVO.PQC.FirstInspBills
{ 
    internal class ProcessInFirstInspBillConfig: EntityConfig<ProcessInFirstInspBill>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PQC_PROCESS_FIRST_BILL").MapAllProperties();

             Meta.EnablePhantoms();
        }
    }
}
