/*
 * Adds extra columns to the shared WipResource entity without changing its class. Each value is
 * registered as an extension property owned by WipResourceExtension and read or written through a
 * pair of extension methods. The orbit type feeds ElecWipResourceController.IsTwoOrbitResource.
 * The process segment is a reference whose id property and entity property share one stored id.
 */
namespace CYVIVO.Elec.Core.WipResources
{
    using CYVIVO.Domain;
    using CYVIVO.ManagedProperty;
    using CYVIVO.MetaModel;
    using CYVIVO.ObjectModel;
    using CYVIVO.Resources.ProcessSegments;
    using CYVIVO.Resources.WipResources;
    using CYVIVO.Elec.Core.Enums;

    /// <summary>
    /// Every registration here uses P&lt;WipResource&gt; with this class as the owning type, so the
    /// properties belong to WipResource instances.
    /// </summary>
    [Label("生产资源扩展类")]
    [CompiledPropertyDeclarer]
    public static class WipResourceExtension
    {
        #region 停机装置 工段 轨道类型 双轨索引 虚拟产线
        /// <summary>
        /// 停机装置
        /// </summary>
        [Label("停机装置")]
        public static readonly Property<string> DowntimeDeviceProperty = P<WipResource>.RegisterExtension<string>("DowntimeDevice", typeof(WipResourceExtension));
        /// <summary>
        /// 停机装置
        /// </summary>
        public static string GetDowntimeDevice(this WipResource me)
        {
            return me.GetProperty(DowntimeDeviceProperty);
        }
        /// <summary>
        /// 停机装置
        /// </summary>
        public static void SetDowntimeDevice(this WipResource me, string value)
        {
            // Plain string setter that does not check the value.
            me.SetProperty(DowntimeDeviceProperty, value);
        }

        /// <summary>
        /// 工段
        /// </summary>
        [Label("工段")]
        public static readonly IRefIdProperty ProcessSegmentIdProperty = P<WipResource>.RegisterExtensionRefId<double>("ProcessSegmentId", typeof(WipResourceExtension), ReferenceType.Normal, true);
        /// <summary>
        /// 工段
        /// </summary>
        public static readonly RefEntityProperty<ProcessSegment> ProcessSegmentProperty = P<WipResource>.RegisterExtensionRef<ProcessSegment>("ProcessSegment", typeof(WipResourceExtension), ProcessSegmentIdProperty);
        /// <summary>
        /// 工段
        /// </summary>
        public static void SetProcessId(this WipResource obj, double? value)
        {
            // SetProcessId and SetProcess write the same reference, one by id and one by entity,
            // because ProcessSegmentProperty is registered on ProcessSegmentIdProperty.
            obj.SetRefNullableId(ProcessSegmentIdProperty, value);
        }
        /// <summary>
        /// 工段
        /// </summary>
        public static double? GetProcessId(this WipResource obj)
        {
            // The id is nullable, so a resource with no process segment reads back as null.
            return (double?)obj.GetRefNullableId(ProcessSegmentIdProperty);
        }
        /// <summary>
        /// 工段
        /// </summary>
        public static void SetProcess(this WipResource obj, ProcessSegment value)
        {
            obj.SetRefEntity(ProcessSegmentProperty, value);
        }
        /// <summary>
        /// 工段
        /// </summary>
        public static ProcessSegment GetProcess(this WipResource obj)
        {
            // Returns the ProcessSegment entity for the stored id, read through the reference
            // property rather than the id property.
            return obj.GetRefEntity(ProcessSegmentProperty);
        }

        /// <summary>
        /// 轨道类型
        /// </summary>
        [Label("轨道类型")]
        public static readonly Property<OrbitType?> OrbitTypeProperty = P<WipResource>.RegisterExtension<OrbitType?>("OrbitType", typeof(WipResourceExtension));
        /// <summary>
        /// 轨道类型
        /// </summary>
        public static OrbitType? GetOrbitType(this WipResource me)
        {
            // Nullable enum; IsTwoOrbitResource treats null and every value except
            // OrbitType.DoubleRail as not double-track.
            return me.GetProperty(OrbitTypeProperty);
        }
        /// <summary>
        /// 轨道类型
        /// </summary>
        public static void SetOrbitType(this WipResource me, OrbitType? value)
        {
            me.SetProperty(OrbitTypeProperty, value);
        }

        /// <summary>
        /// 双轨索引
        /// </summary>
        [Label("双轨索引")]
        public static readonly Property<int?> DoubleRailIndexProperty = P<WipResource>.RegisterExtension<int?>("DoubleRailIndex", typeof(WipResourceExtension));
        /// <summary>
        /// 双轨索引
        /// </summary>
        public static int? GetDoubleRailIndex(this WipResource me)
        {
            // Stored as a nullable int and returned as stored; nothing in this class checks its
            // range against the orbit type.
            return me.GetProperty(DoubleRailIndexProperty);
        }
        /// <summary>
        /// 双轨索引
        /// </summary>
        public static void SetDoubleRailIndex(this WipResource me, int? value)
        {
            me.SetProperty(DoubleRailIndexProperty, value);
        }

        /// <summary>
        /// 虚拟产线
        /// </summary>
        [Label("虚拟产线")]
        public static readonly Property<YesNo?> VirtualLineProperty = P<WipResource>.RegisterExtension<YesNo?>("VirtualLine", typeof(WipResourceExtension));
        /// <summary>
        /// 虚拟产线
        /// </summary>
        public static YesNo? GetVirtualLine(this WipResource me)
        {
            // Typed YesNo? rather than bool, so a resource can be Yes, No or unset (null).
            return me.GetProperty(VirtualLineProperty);
        }
        /// <summary>
        /// 虚拟产线
        /// </summary>
        public static void SetVirtualLine(this WipResource me, YesNo? value)
        {
            // Passing null returns the flag to the unset state.
            me.SetProperty(VirtualLineProperty, value);
        }
        #endregion
    }

}
