/*
 * Defines the persisted root entity for one day's machine start-up and output forecast, with query
 * conditions supplied by ProductQtyPredictCriteria. Each CLR property reads and writes a
 * statically registered managed property through GetProperty/SetProperty rather than a backing
 * field. The factory and the process references are each a pair: an id property that holds the key
 * and a reference-entity property registered against that id property. Day and night machine
 * counts, attendance, required machines, forecast output and a remark are plain values beside
 * these references.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.MES;
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductQtyPredicts
{
		/// <summary>
		/// <para>描述：（Entity）</para><para>表：MES_PP_QTY_PREDICT - 当日开机及产量预测</para>
		/// </summary>	
        [Serializable]
        [RootEntity]
        [ConditionQueryType(typeof(ProductQtyPredictCriteria))]
        [Label("当日开机及产量预测")]
        public class ProductQtyPredict : DataEntity
        {    
            /// <summary>
			/// 日期
			/// </summary>		
			[Label("日期"),Required]
            public static readonly Property<DateTime> ProductDateProperty = P<ProductQtyPredict>.Register(e => e.ProductDate);
            /// <summary>
            /// A non-nullable DateTime that is also marked Required, so it never reads as null and
            /// defaults to DateTime.MinValue until it is set.
            /// </summary>
            public DateTime ProductDate { get { return GetProperty(ProductDateProperty); } set { SetProperty(ProductDateProperty, value); } }//实体属性
            
            /// <summary>
			/// 工厂
			/// </summary>		
			[Label("工厂"),Required]
            public static readonly IRefIdProperty FactoryIdProperty = P<ProductQtyPredict>.RegisterRefId<Double>(e => e.FactoryId,ReferenceType.Normal);           
            /// <summary>
            /// The key is registered with RegisterRefId&lt;Double&gt;, and the getter casts
            /// GetRefId's result to Double, so those two types have to stay in step.
            /// </summary>
            public Double FactoryId { get { return (Double)GetRefId(FactoryIdProperty); } set { SetRefId(FactoryIdProperty, value); } }
			/// <summary>
			/// Registered against FactoryIdProperty, which ties the Enterprise reference to the id
			/// stored in FactoryId.
			/// </summary>
			public static readonly RefEntityProperty<CYVIVO.Resources.Enterprises.Enterprise> FactoryProperty = P<ProductQtyPredict>.RegisterRef<CYVIVO.Resources.Enterprises.Enterprise>(e => e.Factory,FactoryIdProperty);
            public CYVIVO.Resources.Enterprises.Enterprise Factory {get { return GetRefEntity(FactoryProperty); }set { SetRefEntity(FactoryProperty, value); }}//引用实体
            
            /// <summary>
			/// 工序
			/// </summary>		
			[Label("工序"),Required]
            public static readonly IRefIdProperty ProcessIdProperty = P<ProductQtyPredict>.RegisterRefId<Double>(e => e.ProcessId,ReferenceType.Normal);           
            public Double ProcessId { get { return (Double)GetRefId(ProcessIdProperty); } set { SetRefId(ProcessIdProperty, value); } }            
			/// <summary>
			/// Unlike the Factory reference, the Process reference property carries its own label
			/// as well as the one on its id property.
			/// </summary>
			[Label("工序")]
			public static readonly RefEntityProperty<CYVIVO.Tech.Processs.Process> ProcessProperty = P<ProductQtyPredict>.RegisterRef<CYVIVO.Tech.Processs.Process>(e => e.Process,ProcessIdProperty);
            /// <summary>
            /// Resolved through ProcessProperty, which is bound to ProcessIdProperty, so the entity
            /// shown is the one whose key is held in ProcessId.
            /// </summary>
            public CYVIVO.Tech.Processs.Process Process {get { return GetRefEntity(ProcessProperty); }set { SetRefEntity(ProcessProperty, value); }}//引用实体
            
            /// <summary>
			/// 开机台数
			/// </summary>		
			[Label("开机台数(白)")]
            public static readonly Property<Decimal> OpenMachineQtyProperty = P<ProductQtyPredict>.Register(e => e.OpenMachineQty);
            /// <summary>
            /// Decimal rather than an integer, so fractional machine counts are accepted; this is
            /// the day-shift count, and the night count is kept in a separate field below.
            /// </summary>
            public Decimal OpenMachineQty { get { return GetProperty(OpenMachineQtyProperty); } set { SetProperty(OpenMachineQtyProperty, value); } }//实体属性

            /// <summary>
			/// 开机台数(夜)
			/// </summary>		
			[Label("开机台数(夜)")]
            public static readonly Property<Decimal> OpenMachineNightQtyProperty = P<ProductQtyPredict>.Register(e => e.OpenMachineNightQty);
            /// <summary>
            /// Night-shift counterpart of OpenMachineQty; the two shifts are stored independently
            /// and nothing here sums them.
            /// </summary>
            public Decimal OpenMachineNightQty { get { return GetProperty(OpenMachineNightQtyProperty); } set { SetProperty(OpenMachineNightQtyProperty, value); } }//实体属性

            /// <summary>
			/// 出勤人数
			/// </summary>		
			[Label("出勤人数")]
            public static readonly Property<Int32?> ClockInEmpProperty = P<ProductQtyPredict>.Register(e => e.ClockInEmp);
            /// <summary>
            /// The only nullable number on the entity, so an attendance value that was never
            /// entered reads as null rather than 0.
            /// </summary>
            public Int32? ClockInEmp { get { return GetProperty(ClockInEmpProperty); } set { SetProperty(ClockInEmpProperty, value); } }//实体属性

            /// <summary>
			/// 需求台数
			/// </summary>		
			[Label("需求台数")]
            public static readonly Property<Decimal> RequireMachineQtyProperty = P<ProductQtyPredict>.Register(e => e.RequireMachineQty);
            /// <summary>
            /// Non-nullable Decimal, so a requirement that was never entered reads as 0.
            /// </summary>
            public Decimal RequireMachineQty { get { return GetProperty(RequireMachineQtyProperty); } set { SetProperty(RequireMachineQtyProperty, value); } }//实体属性

            /// <summary>
			/// 预测产量
			/// </summary>		
			[Label("预测产量T")]
            public static readonly Property<Decimal> EstimatedQtyProperty = P<ProductQtyPredict>.Register(e => e.EstimatedQty);
            /// <summary>
            /// Forecast output, also non-nullable, so an unset forecast reads as 0.
            /// </summary>
            public Decimal EstimatedQty { get { return GetProperty(EstimatedQtyProperty); } set { SetProperty(EstimatedQtyProperty, value); } }//实体属性

            /// <summary>
			/// 备注
			/// </summary>		
			[Label("备注")]
            public static readonly Property<string> RemarkProperty = P<ProductQtyPredict>.Register(e => e.Remark);
            /// <summary>
            /// Free text with no Required mark, so it may be null.
            /// </summary>
            public string Remark { get { return GetProperty(RemarkProperty); } set { SetProperty(RemarkProperty, value); } }//实体属性
            

        }
}
