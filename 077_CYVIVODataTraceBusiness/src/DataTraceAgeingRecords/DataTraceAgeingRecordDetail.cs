/*
 * Persistent detail row of a stability-test record, holding batch, test rack, quantities, up to
 * two test time windows, an operator and an inspector. Each value is declared as a static
 * registered property, and its instance wrapper reads or writes it through the entity's property
 * store. Each reference has an id property plus an entity property registered against that id. A
 * parent reference ties every row to its DataTraceAgeingRecord, and the config class maps the
 * entity to its table and indexes that parent id.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CYVIVO.EMS.Equipments.Accounts;

namespace CYVIVO.DataTrace.Business.DataTraceAgeingRecords
{
    [Serializable]
    [Label("追溯-稳定性测试记录明细")]
    [RootEntity]
    public class DataTraceAgeingRecordDetail: DataEntity
    {
        #region 属性
        /// <summary>
        /// <see cref="AgeingRecordId"/>
        /// </summary>
        [Label("稳定性测试记录")]
        public static readonly IRefIdProperty AgeingRecordIdProperty = P<DataTraceAgeingRecordDetail>.RegisterRefId<double>(e => e.AgeingRecordId, ReferenceType.Parent);

        /// <summary>
        /// 稳定性测试记录
        /// </summary>
        public double AgeingRecordId
        {
            // The id is registered as a Parent reference, so setting it changes which
            // stability-test record owns this row.
            get { return GetRefId(AgeingRecordIdProperty); }
            set { SetRefId(AgeingRecordIdProperty, value); }
        }

        /// <summary>
        /// <see cref="AgeingRecord"/>
        /// </summary>
        public static readonly RefEntityProperty<DataTraceAgeingRecord> AgeingRecordProperty = P<DataTraceAgeingRecordDetail>.RegisterRef(e => e.AgeingRecord, AgeingRecordIdProperty);

        /// <summary>
        /// 稳定性测试记录
        /// </summary>
        public DataTraceAgeingRecord AgeingRecord
        {
            // The entity accessor is registered against AgeingRecordIdProperty, so it and
            // AgeingRecordId describe the same link.
            get { return GetRefEntity(AgeingRecordProperty); }
            set { SetRefEntity(AgeingRecordProperty, value); }
        }

        /// <summary>
        /// <see cref="Batch"/>
        /// </summary>
        [Label("批次")]
        public static readonly Property<string> BatchProperty = P<DataTraceAgeingRecordDetail>.Register(e => e.Batch);

        /// <summary>
        /// 批次
        /// </summary>
        public string Batch
        {
            // Batch is free text, and nothing here checks it against the parent record.
            get { return GetProperty(BatchProperty); }
            set { SetProperty(BatchProperty, value); }
        }

        /// <summary>
        /// <see cref="EquipAccountId"/>
        /// </summary>
        [Label("测试架编号Id")]
        public static readonly IRefIdProperty EquipAccountIdProperty = P<DataTraceAgeingRecordDetail>.RegisterRefId<double>(e => e.EquipAccountId, ReferenceType.Normal);

        /// <summary>
        /// 测试架编号Id
        /// </summary>
        public double EquipAccountId
        {
            // A Normal rather than Parent reference, so the rack is linked but does not own the
            // row.
            get { return GetRefId(EquipAccountIdProperty); }
            set { SetRefId(EquipAccountIdProperty, value); }
        }

        /// <summary>
        /// <see cref="EquipAccount"/>
        /// </summary>
        public static readonly RefEntityProperty<EquipAccount> EquipAccountProperty = P<DataTraceAgeingRecordDetail>.RegisterRef(e => e.EquipAccount, EquipAccountIdProperty);

        /// <summary>
        /// 测试架编号
        /// </summary>
        public EquipAccount EquipAccount
        {
            // Registered against EquipAccountIdProperty, so this entity and EquipAccountId
            // describe the same rack.
            get { return GetRefEntity(EquipAccountProperty); }
            set { SetRefEntity(EquipAccountProperty, value); }
        }

        /// <summary>
        /// <see cref="EquipAccountCode"/>
        /// </summary>
        [Label("测试架编号")]
        public static readonly Property<string> EquipAccountCodeProperty = P<DataTraceAgeingRecordDetail>.Register(e => e.EquipAccountCode);

        /// <summary>
        /// 测试架编号
        /// </summary>
        public string EquipAccountCode
        {
            // The rack code is stored as its own string column next to the id, so it is kept
            // separately from the equipment account it points to.
            get { return GetProperty(EquipAccountCodeProperty); }
            set { SetProperty(EquipAccountCodeProperty, value); }
        }

        /// <summary>
        /// <see cref="AgingQty"/>
        /// </summary>
        [Label("测试数量")]
        public static readonly Property<decimal> AgingQtyProperty = P<DataTraceAgeingRecordDetail>.Register(e => e.AgingQty);

        /// <summary>
        /// 测试数量
        /// </summary>
        public decimal AgingQty
        {
            // Stored as decimal, so the tested quantity keeps whatever fraction is entered.
            get { return GetProperty(AgingQtyProperty); }
            set { SetProperty(AgingQtyProperty, value); }
        }

        /// <summary>
        /// <see cref="BeginDate1"/>
        /// </summary>
        [Label("开始时间1")]
        public static readonly Property<DateTime> BeginDate1Property = P<DataTraceAgeingRecordDetail>.Register(e => e.BeginDate1);

        /// <summary>
        /// 开始时间1
        /// </summary>
        public DateTime BeginDate1
        {
            // The first test window uses non-nullable DateTime, so every row carries a value for
            // it.
            get { return GetProperty(BeginDate1Property); }
            set { SetProperty(BeginDate1Property, value); }
        }

        /// <summary>
        /// <see cref="EndDate1"/>
        /// </summary>
        [Label("结束时间1")]
        public static readonly Property<DateTime> EndDate1Property = P<DataTraceAgeingRecordDetail>.Register(e => e.EndDate1);

        /// <summary>
        /// 结束时间1
        /// </summary>
        public DateTime EndDate1
        {
            // Pairs with BeginDate1 as the first test window. Nothing here checks that the end
            // comes after the start.
            get { return GetProperty(EndDate1Property); }
            set { SetProperty(EndDate1Property, value); }
        }

        /// <summary>
        /// <see cref="BeginDate2"/>
        /// </summary>
        [Label("开始时间2")]
        public static readonly Property<DateTime?> BeginDate2Property = P<DataTraceAgeingRecordDetail>.Register(e => e.BeginDate2);

        /// <summary>
        /// 开始时间2
        /// </summary>
        public DateTime? BeginDate2
        {
            // The second window is nullable, so a row with a single test run can leave BeginDate2
            // and EndDate2 empty.
            get { return GetProperty(BeginDate2Property); }
            set { SetProperty(BeginDate2Property, value); }
        }

        /// <summary>
        /// <see cref="EndDate2"/>
        /// </summary>
        [Label("结束时间2")]
        public static readonly Property<DateTime?> EndDate2Property = P<DataTraceAgeingRecordDetail>.Register(e => e.EndDate2);

        /// <summary>
        /// 结束时间2
        /// </summary>
        public DateTime? EndDate2
        {
            // Pairs with BeginDate2. Either value may be null on its own, since no rule here links
            // them.
            get { return GetProperty(EndDate2Property); }
            set { SetProperty(EndDate2Property, value); }
        }

        /// <summary>
        /// <see cref="OperatorId"/>
        /// </summary>
        [Label("操作人")]
        public static readonly IRefIdProperty OperatorIdProperty = P<DataTraceAgeingRecordDetail>.RegisterRefId<double>(e => e.OperatorId, ReferenceType.Normal);

        /// <summary>
        /// 操作人
        /// </summary>
        public double OperatorId
        {
            // Non-nullable id. The printable looks up the operator's signature image by this
            // value.
            get { return GetRefId(OperatorIdProperty); }
            set { SetRefId(OperatorIdProperty, value); }
        }

        /// <summary>
        /// <see cref="Operator"/>
        /// </summary>
        public static readonly RefEntityProperty<Employee> OperatorProperty = P<DataTraceAgeingRecordDetail>.RegisterRef(e => e.Operator, OperatorIdProperty);

        /// <summary>
        /// 操作人
        /// </summary>
        public Employee Operator
        {
            // Registered against OperatorIdProperty, so it resolves the employee named by
            // OperatorId.
            get { return GetRefEntity(OperatorProperty); }
            set { SetRefEntity(OperatorProperty, value); }
        }

        /// <summary>
        /// <see cref="RejectQty"/>
        /// </summary>
        [Label("不良数量")]
        public static readonly Property<decimal> RejectQtyProperty = P<DataTraceAgeingRecordDetail>.Register(e => e.RejectQty);

        /// <summary>
        /// 不良数量
        /// </summary>
        public decimal RejectQty
        {
            // RejectQty and QualifiedQty are separate columns with no link to AgingQty here: with
            // 100 tested, 2 rejected and 98 qualified, all three values are entered, not derived.
            get { return GetProperty(RejectQtyProperty); }
            set { SetProperty(RejectQtyProperty, value); }
        }

        /// <summary>
        /// <see cref="QualifiedQty"/>
        /// </summary>
        [Label("合格数量")]
        public static readonly Property<decimal> QualifiedQtyProperty = P<DataTraceAgeingRecordDetail>.Register(e => e.QualifiedQty);

        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal QualifiedQty
        {
            // Entered independently of RejectQty. No sum rule is enforced in this class.
            get { return GetProperty(QualifiedQtyProperty); }
            set { SetProperty(QualifiedQtyProperty, value); }
        }

        /// <summary>
        /// <see cref="Remark"/>
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<DataTraceAgeingRecordDetail>.Register(e => e.Remark);

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            // Free-text note with no length or content rule here.
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        /// <summary>
        /// <see cref="InspectorId"/>
        /// </summary>
        [Label("检验员")]
        public static readonly IRefIdProperty InspectorIdProperty = P<DataTraceAgeingRecordDetail>.RegisterRefId<double>(e => e.InspectorId, ReferenceType.Normal);

        /// <summary>
        /// 检验员
        /// </summary>
        public double? InspectorId
        {
            // Unlike OperatorId this id is nullable, so a row can exist without an inspector.
            get { return GetRefId(InspectorIdProperty); }
            set { SetRefId(InspectorIdProperty, value); }
        }

        /// <summary>
        /// <see cref="Inspector"/>
        /// </summary>
        public static readonly RefEntityProperty<Employee> InspectorProperty = P<DataTraceAgeingRecordDetail>.RegisterRef(e => e.Inspector, InspectorIdProperty);

        /// <summary>
        /// 检验员
        /// </summary>
        public Employee Inspector
        {
            // Registered against InspectorIdProperty, so it resolves the employee named by
            // InspectorId.
            get { return GetRefEntity(InspectorProperty); }
            set { SetRefEntity(InspectorProperty, value); }
        }

        #endregion

    }

    internal class DataTraceAgeingRecordDetailConfig : EntityConfig<DataTraceAgeingRecordDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the entity to table DTRC_AGE_REC_DTL and gives every registered property a
            // column.
            Meta.MapTable("DTRC_AGE_REC_DTL").MapAllProperties();
            // Indexes the parent id column, so reading all details of one record by its id can use
            // the index.
            Meta.Property(DataTraceAgeingRecordDetail.AgeingRecordIdProperty).ColumnMeta.HasIndex();
            Meta.EnableInvOrg();
        }
    }
}
