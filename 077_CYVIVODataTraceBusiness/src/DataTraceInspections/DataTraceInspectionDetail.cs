/*
 * Defines the child rows of an inspection record, each holding one inspected item: name,
 * equipment, serial numbers, basis, value, result, tester, test time and unit. Every field is a
 * registered managed property read and written through GetProperty and SetProperty, and
 * DataTraceId links the row to its header. DataTraceInspectionDetailConfig maps all properties to
 * the DTRC_INSPECTION_DTL table and indexes the parent id.
 */
using System;
using CYVIVO.Core.Warehouses;
using CYVIVO.DataTrace.Business.DataTraceInspections;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO;

using CYVIVO.Resources.Employees;

namespace CYVIVO.DataTrace.Business.DataTraceInspections
{
    /// <summary>
    /// Marked as a child entity, and DataTraceInspectionController adds rows to a header's
    /// DetailList from message items.
    /// </summary>
    [Serializable]
    [Label("检测记录表明细")]
    [ChildEntity]
    public class DataTraceInspectionDetail : DataEntity
    {
        [Label("追溯-检测记录表")]
        public static readonly IRefIdProperty DataTraceIdProperty = P<DataTraceInspectionDetail>.RegisterRefId(e => e.DataTraceId, ReferenceType.Parent);
 
        /// <summary>
        /// GetRefId returns an object, which is cast to double, the id type these entities use.
        /// </summary>
        public double DataTraceId { get { return (double)GetRefId(DataTraceIdProperty); } set { SetRefId(DataTraceIdProperty, value);} }
 

        /// <summary>
        /// Backed by DataTraceIdProperty, so it names the same header as DataTraceId.
        /// </summary>
        public static readonly RefEntityProperty<DataTraceInspection> DataTraceProperty = P<DataTraceInspectionDetail>.RegisterRef(e => e.DataTrace, DataTraceIdProperty);
 
        public DataTraceInspection DataTrace { get { return GetRefEntity<DataTraceInspection>(DataTraceProperty);} set { SetRefEntity(DataTraceProperty, value);} }
 

        [Label("检验项目")]
        public static readonly Property<string> InspectNameProperty = P<DataTraceInspectionDetail>.Register(e => e.InspectName);
 
        public string InspectName { get { return GetProperty(InspectNameProperty); } set { SetProperty(InspectNameProperty, value);} }
 

        [Label("检测设备名称")]
        public static readonly Property<string> CheckEquipNamesProperty = P<DataTraceInspectionDetail>.Register(e => e.CheckEquipNames);
 
        public string CheckEquipNames { get { return GetProperty(CheckEquipNamesProperty); } set { SetProperty(CheckEquipNamesProperty, value);} }
 

        [Label("检测设备编号")]
        public static readonly Property<string> CheckEquipCodesProperty = P<DataTraceInspectionDetail>.Register(e => e.CheckEquipCodes);
 
        public string CheckEquipCodes { get { return GetProperty(CheckEquipCodesProperty); } set { SetProperty(CheckEquipCodesProperty, value);} }
 

        [Label("序列号")]
        public static readonly Property<string> SnProperty = P<DataTraceInspectionDetail>.Register(e => e.Sn);
 
        public string Sn { get { return GetProperty(SnProperty); } set { SetProperty(SnProperty, value);} }
 

        [Label("关联序列号")]
        public static readonly Property<string> LinkSnProperty = P<DataTraceInspectionDetail>.Register(e => e.LinkSn);
 
        public string LinkSn { get { return GetProperty(LinkSnProperty); } set { SetProperty(LinkSnProperty, value);} }
 

        [Label("检测依据")]
        public static readonly Property<string> InspectionBasisProperty = P<DataTraceInspectionDetail>.Register(e => e.InspectionBasis);
 
        public string InspectionBasis { get { return GetProperty(InspectionBasisProperty); } set { SetProperty(InspectionBasisProperty, value);} }
 

        [Label("检测值")]
        public static readonly Property<string> ValueProperty = P<DataTraceInspectionDetail>.Register(e => e.Value);
 
        public string Value { get { return GetProperty(ValueProperty); } set { SetProperty(ValueProperty, value);} }
 

        [Label("检验结果")]
        public static readonly Property<string> InspectionResultProperty = P<DataTraceInspectionDetail>.Register(e => e.InspectionResult);
 
        public string InspectionResult { get { return GetProperty(InspectionResultProperty); } set { SetProperty(InspectionResultProperty, value);} }
 

        [Label("测试时间")]
        public static readonly Property<DateTime> TestDateProperty = P<DataTraceInspectionDetail>.Register(e => e.TestDate);
 
        public DateTime TestDate { get { return GetProperty(TestDateProperty); } set { SetProperty(TestDateProperty, value);} }
 

        [Label("测试人")]
        public static readonly IRefIdProperty TestByIdProperty = P<DataTraceInspectionDetail>.RegisterRefId(e => e.TestById, ReferenceType.Normal);
 
        public double TestById { get { return (double)GetRefId(TestByIdProperty); } set { SetRefId(TestByIdProperty, value);} }
 

        /// <summary>
        /// Employee navigation over TestByIdProperty. The printable passes TestById to
        /// GetSingPhotoByEmployeeId for the tester's photo.
        /// </summary>
        public static readonly RefEntityProperty<Employee> TestByProperty = P<DataTraceInspectionDetail>.RegisterRef(e => e.TestBy, TestByIdProperty);

        public Employee TestBy { get { return GetRefEntity<Employee>(TestByProperty);} set { SetRefEntity(TestByProperty, value);} }


        [Label("单位编码")]
        public static readonly Property<string> UnitCodeProperty = P<DataTraceInspectionDetail>.Register(e => e.UnitCode);

        public string UnitCode { get { return GetProperty(UnitCodeProperty); } set { SetProperty(UnitCodeProperty, value); } }


    }

    internal class DataTraceInspectionDetailConfig : EntityConfig<DataTraceInspectionDetail>
    {
        protected override void ConfigMeta()
        {
            // Every registered property above becomes a column of DTRC_INSPECTION_DTL.
            Meta.MapTable("DTRC_INSPECTION_DTL").MapAllProperties();
            // An index on the parent id column, which links details to their header.
            Meta.Property(DataTraceInspectionDetail.DataTraceIdProperty).ColumnMeta.HasIndex();
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }
}
