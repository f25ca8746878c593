/*
 * A root view model whose only state is the chosen print template, held as an id plus the matching
 * entity reference. The constructor does nothing, so the template starts unset.
 */
using CYVIVO;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Domain;
using CYVIVO.Common.Prints;
using System;

namespace CYVIVO.Equipments.EquipUsageRecords.ViewModels
{
    /// <summary>
    /// 设备使用记录打印ViewModel
    /// </summary>
    [Serializable]
    [RootEntity]
    public class EquipUsageRecordPrintableViewModel : CYVIVO.Domain.ViewModel 
    {
        #region 属性
        /// <summary>
        /// 模板-ID
        /// </summary>
        [Label("模板")]
        public static readonly CYVIVO.Domain.IRefIdProperty PrintTemplateIdProperty = P<EquipUsageRecordPrintableViewModel>.RegisterRefId<double>(e => e.PrintTemplateId, CYVIVO.Domain.ReferenceType.Association);
        /// <summary>
        /// Non-nullable id accessors, unlike the nullable equipment id in the query criteria.
        /// Reading this property always gives a number rather than null.
        /// </summary>
        public double PrintTemplateId
        {
            get { return GetRefId(PrintTemplateIdProperty); }
            set { SetRefId(PrintTemplateIdProperty, value); }
        }

        /// <summary>
        /// 模板
        /// </summary>
        public static readonly CYVIVO.Domain.RefEntityProperty<CYVIVO.Common.Prints.PrintTemplate> PrintTemplateProperty = P<EquipUsageRecordPrintableViewModel>.RegisterRef<CYVIVO.Common.Prints.PrintTemplate>(e => e.PrintTemplate, PrintTemplateIdProperty);
        /// <summary>
        /// Template entity registered over PrintTemplateIdProperty, so it and the id describe the
        /// same reference.
        /// </summary>
        public CYVIVO.Common.Prints.PrintTemplate PrintTemplate
        {
            get { return GetRefEntity(PrintTemplateProperty); }
            set { SetRefEntity(PrintTemplateProperty, value); }
        }
        #endregion 属性
        
        #region 构造函数
        public EquipUsageRecordPrintableViewModel()
        {
        }
        #endregion 构造函数
    }
}
