/*
 * Records one defect logged during collection against a product version: which defect it was, how
 * many units failed, where on the product, the result, and the resource, process, station and
 * optional shift where it was found. Every field is a registered managed property, read and
 * written through GetProperty and SetProperty rather than a backing field. The version, defect,
 * resource, process and station are plain numeric ids with no navigation property, so reaching
 * those records means querying them by id. WipProductDefectConfig binds the entity to table
 * WIP_PRODUCT_DEFECT.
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
    /// 在制品不良：采集时登记的缺陷
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("在制品不良")]
    public class WipProductDefect : DataEntity
    {
        /// <summary>
        /// Plain double id of the product version. It is registered with Register, not
        /// RegisterRefId, so there is no Version reference to follow from here. The other Id fields
        /// in this class work the same way.
        /// </summary>
        [Label("在制品版本")]
        public static readonly Property<double> VersionIdProperty = P<WipProductDefect>.Register(e => e.VersionId);
        /// <summary>
        /// 在制品版本
        /// </summary>
        public double VersionId
        {
            get { return GetProperty(VersionIdProperty); }
            set { SetProperty(VersionIdProperty, value); }
        }

        [Label("缺陷")]
        public static readonly Property<double> DefectIdProperty = P<WipProductDefect>.Register(e => e.DefectId);
        /// <summary>
        /// 缺陷
        /// </summary>
        public double DefectId
        {
            get { return GetProperty(DefectIdProperty); }
            set { SetProperty(DefectIdProperty, value); }
        }

        [Label("位置")]
        public static readonly Property<string> LocationProperty = P<WipProductDefect>.Register(e => e.Location);
        /// <summary>
        /// 位置
        /// </summary>
        public string Location
        {
            get { return GetProperty(LocationProperty); }
            set { SetProperty(LocationProperty, value); }
        }

        /// <summary>
        /// Defective quantity is a decimal, so a fractional amount such as 0.5 can be stored. This
        /// class makes no range check on the value.
        /// </summary>
        [Label("不良数量")]
        public static readonly Property<decimal> NgQtyProperty = P<WipProductDefect>.Register(e => e.NgQty);
        /// <summary>
        /// 不良数量
        /// </summary>
        public decimal NgQty
        {
            get { return GetProperty(NgQtyProperty); }
            set { SetProperty(NgQtyProperty, value); }
        }

        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<WipProductDefect>.Register(e => e.Remark);
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return GetProperty(RemarkProperty); }
            set { SetProperty(RemarkProperty, value); }
        }

        [Label("结果")]
        public static readonly Property<ResultType> ResultProperty = P<WipProductDefect>.Register(e => e.Result);
        /// <summary>
        /// 结果
        /// </summary>
        public ResultType Result
        {
            get { return GetProperty(ResultProperty); }
            set { SetProperty(ResultProperty, value); }
        }

        [Label("资源")]
        public static readonly Property<double> ResourceIdProperty = P<WipProductDefect>.Register(e => e.ResourceId);
        /// <summary>
        /// 资源
        /// </summary>
        public double ResourceId
        {
            get { return GetProperty(ResourceIdProperty); }
            set { SetProperty(ResourceIdProperty, value); }
        }

        [Label("工序")]
        public static readonly Property<double> ProcessIdProperty = P<WipProductDefect>.Register(e => e.ProcessId);
        /// <summary>
        /// 工序
        /// </summary>
        public double ProcessId
        {
            get { return GetProperty(ProcessIdProperty); }
            set { SetProperty(ProcessIdProperty, value); }
        }

        [Label("工位")]
        public static readonly Property<double> StationIdProperty = P<WipProductDefect>.Register(e => e.StationId);
        /// <summary>
        /// 工位
        /// </summary>
        public double StationId
        {
            get { return GetProperty(StationIdProperty); }
            set { SetProperty(StationIdProperty, value); }
        }

        /// <summary>
        /// Shift is the only nullable id on this entity, so a defect can be stored without one. The
        /// other ids are non-nullable doubles.
        /// </summary>
        [Label("班次")]
        public static readonly Property<double?> ShiftIdProperty = P<WipProductDefect>.Register(e => e.ShiftId);
        /// <summary>
        /// 班次
        /// </summary>
        public double? ShiftId
        {
            get { return GetProperty(ShiftIdProperty); }
            set { SetProperty(ShiftIdProperty, value); }
        }

        /// <summary>
        /// Marks the defect as a misjudgment. The flag sits on the defect row itself, so a
        /// misjudged defect stays in the same table as real ones and readers tell them apart by
        /// this column.
        /// </summary>
        [Label("是否误判")]
        public static readonly Property<bool> IsMisjudgmentProperty = P<WipProductDefect>.Register(e => e.IsMisjudgment);
        /// <summary>
        /// 是否误判
        /// </summary>
        public bool IsMisjudgment
        {
            get { return GetProperty(IsMisjudgmentProperty); }
            set { SetProperty(IsMisjudgmentProperty, value); }
        }
    }

    internal class WipProductDefectConfig : EntityConfig<WipProductDefect>
    {
        protected override void ConfigMeta()
        {
            // Binds the entity to table WIP_PRODUCT_DEFECT and calls MapAllProperties, so no
            // property is listed by hand. WipProductRoutingConfig follows the same pattern and
            // adds column lengths after this call.
            Meta.MapTable("WIP_PRODUCT_DEFECT").MapAllProperties();
        }
    }
}
