/*
 * Query object that holds the filter values for EquipFaultAndDefect lists: equipment bad code,
 * model id or name, defect category, defect, and a creation date range. Fetch resolves
 * EquipFaultAndDefectController from the service container and passes the whole criteria object to
 * GetEquipFaultAndDefects, so that controller decides how each filter is applied. The id filters
 * are nullable, which lets an unset filter be told apart from a real id.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.Elec.MES.EquipFaults
{
    /// <summary>
    /// 设备故障与系统缺陷对应关系查询
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("设备故障与系统缺陷对应关系查询")]
    public class EquipFaultAndDefectCriteria : Criteria
    {
        /// <summary>
        /// Starting with an empty DateRange keeps CreateDate non-null, so code reading the criteria
        /// can check its ends without a null test.
        /// </summary>
        public EquipFaultAndDefectCriteria()
        {
            // 日期范围默认不限，查询时按两端是否有值加条件
            this.CreateDate = new DateRange();
        }

        [Label("设备不良代码")]
        public static readonly Property<string> EquipBadCodeProperty = P<EquipFaultAndDefectCriteria>.Register(e => e.EquipBadCode);
        public string EquipBadCode
        {
            get { return GetProperty(EquipBadCodeProperty); }
            set { SetProperty(EquipBadCodeProperty, value); }
        }

        [Label("设备型号")]
        public static readonly Property<double?> EquipModelIdProperty = P<EquipFaultAndDefectCriteria>.Register(e => e.EquipModelId);
        public double? EquipModelId
        {
            get { return GetProperty(EquipModelIdProperty); }
            set { SetProperty(EquipModelIdProperty, value); }
        }

        [Label("设备型号名称")]
        public static readonly Property<string> EquipModelNameProperty = P<EquipFaultAndDefectCriteria>.Register(e => e.EquipModelName);
        public string EquipModelName
        {
            get { return GetProperty(EquipModelNameProperty); }
            set { SetProperty(EquipModelNameProperty, value); }
        }

        [Label("缺陷分类")]
        public static readonly Property<double?> DefectCategoryIdProperty = P<EquipFaultAndDefectCriteria>.Register(e => e.DefectCategoryId);
        public double? DefectCategoryId
        {
            get { return GetProperty(DefectCategoryIdProperty); }
            set { SetProperty(DefectCategoryIdProperty, value); }
        }

        [Label("缺陷")]
        public static readonly Property<double?> DefectIdProperty = P<EquipFaultAndDefectCriteria>.Register(e => e.DefectId);
        public double? DefectId
        {
            get { return GetProperty(DefectIdProperty); }
            set { SetProperty(DefectIdProperty, value); }
        }

        [Label("创建日期")]
        public static readonly Property<DateRange> CreateDateProperty = P<EquipFaultAndDefectCriteria>.Register(e => e.CreateDate);
        public DateRange CreateDate
        {
            get { return GetProperty(CreateDateProperty); }
            set { SetProperty(CreateDateProperty, value); }
        }

        protected override EntityList Fetch()
        {
            // The controller is resolved on every Fetch call rather than held in a field, so the
            // criteria itself carries no service reference.
            return AppRuntime.Service.Resolve<EquipFaultAndDefectController>().GetEquipFaultAndDefects(this);
        }
    }
}
