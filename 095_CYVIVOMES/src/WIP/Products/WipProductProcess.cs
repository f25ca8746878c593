/*
 * Records one collection pass of a product version at a resource, process and station. It stores
 * the scanned barcode, the operator, the optional shift, whether the work is still in progress or
 * finished, and the result. Unlike WipProductDefect, the version here is a real reference:
 * VersionProperty is registered on top of VersionIdProperty, pairing the stored id with the
 * WipProductVersion entity. WipProductProcessKeyItem points back at this entity, so key items
 * bound during a pass hang off the record made here. The config maps it to table
 * WIP_PRODUCT_PROCESS.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Common;

namespace CYVIVO.MES.WIP.Products
{
    /// <summary>
    /// 在制品工序记录：产品版本在某资源、工序、工位上的一次采集
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("在制品工序记录")]
    public class WipProductProcess : DataEntity
    {
        /// <summary>
        /// Reference id of the version. The value from GetRefId is cast to double here, while the
        /// nullable ids on WipProductVersion are cast to double? instead.
        /// </summary>
        [Label("在制品版本")]
        public static readonly IRefIdProperty VersionIdProperty = P<WipProductProcess>.RegisterRefId<double>(e => e.VersionId, ReferenceType.Normal);
        /// <summary>
        /// 在制品版本Id
        /// </summary>
        public double VersionId
        {
            get { return (double)GetRefId(VersionIdProperty); }
            set { SetRefId(VersionIdProperty, value); }
        }
        /// <summary>
        /// Navigation to the version. It is registered with VersionIdProperty, so the entity and
        /// the id above describe the same reference.
        /// </summary>
        public static readonly RefEntityProperty<WipProductVersion> VersionProperty = P<WipProductProcess>.RegisterRef(e => e.Version, VersionIdProperty);
        /// <summary>
        /// 在制品版本
        /// </summary>
        public WipProductVersion Version
        {
            get { return GetRefEntity(VersionProperty); }
            set { SetRefEntity(VersionProperty, value); }
        }

        /// <summary>
        /// Barcode stored with this pass. It is a separate column from WipProductVersion.Sn.
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> BarcodeProperty = P<WipProductProcess>.Register(e => e.Barcode);
        /// <summary>
        /// 条码
        /// </summary>
        public string Barcode
        {
            get { return GetProperty(BarcodeProperty); }
            set { SetProperty(BarcodeProperty, value); }
        }

        [Label("资源")]
        public static readonly Property<double> ResourceIdProperty = P<WipProductProcess>.Register(e => e.ResourceId);
        /// <summary>
        /// 资源
        /// </summary>
        public double ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        [Label("工序")]
        public static readonly Property<double> ProcessIdProperty = P<WipProductProcess>.Register(e => e.ProcessId);
        /// <summary>
        /// 工序
        /// </summary>
        public double ProcessId
        {
            get { return GetProperty(ProcessIdProperty); }
            set { SetProperty(ProcessIdProperty, value); }
        }

        [Label("工位")]
        public static readonly Property<double> StationIdProperty = P<WipProductProcess>.Register(e => e.StationId);
        /// <summary>
        /// 工位
        /// </summary>
        public double StationId
        {
            get { return GetProperty(StationIdProperty); }
            set { SetProperty(StationIdProperty, value); }
        }

        /// <summary>
        /// Operator, like resource, process and station, is a plain id with no navigation property.
        /// Only the version is a reference on this entity.
        /// </summary>
        [Label("操作员工")]
        public static readonly Property<double> EmployeeIdProperty = P<WipProductProcess>.Register(e => e.EmployeeId);
        /// <summary>
        /// 操作员工
        /// </summary>
        public double EmployeeId
        {
            get { return GetProperty(EmployeeIdProperty); }
            set { SetProperty(EmployeeIdProperty, value); }
        }

        [Label("班次")]
        public static readonly Property<double?> ShiftIdProperty = P<WipProductProcess>.Register(e => e.ShiftId);
        /// <summary>
        /// 班次
        /// </summary>
        public double? ShiftId
        {
            get { return GetProperty(ShiftIdProperty); }
            set { SetProperty(ShiftIdProperty, value); }
        }

        /// <summary>
        /// Progress of the pass: WipProductProcessState has Work = 0 for in progress and Finish = 1
        /// for done.
        /// </summary>
        [Label("状态")]
        public static readonly Property<WipProductProcessState> StateProperty = P<WipProductProcess>.Register(e => e.State);
        /// <summary>
        /// 状态
        /// </summary>
        public WipProductProcessState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// Outcome of the pass as a ResultType. It is kept apart from State, so progress and
        /// outcome are stored in separate columns.
        /// </summary>
        [Label("结果")]
        public static readonly Property<ResultType> ResultProperty = P<WipProductProcess>.Register(e => e.Result);
        /// <summary>
        /// 结果
        /// </summary>
        public ResultType Result
        {
            get { return GetProperty(ResultProperty); }
            set { SetProperty(ResultProperty, value); }
        }
    }

    internal class WipProductProcessConfig : EntityConfig<WipProductProcess>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("WIP_PRODUCT_PROCESS").MapAllProperties();
        }
    }
}
