/*
 * Holds the filter values for querying color recipe records: production note number, shift,
 * machine number, equipment code and standard recipe code. Each value is a managed property
 * registered on this class and read or written through GetProperty/SetProperty. The shift is held
 * as a reference id together with a linked Shift entity. Fetch resolves
 * ColorRecipeRecordController from the service container, passes the whole criteria object to
 * GetColorRecipeRecords and returns that list.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.ShiftTypes;
using System.Xml.Serialization;

namespace CYVIVO.MES.ColorRecipeRecords
{
    [Serializable]
    [QueryEntity]
    public partial class ColorRecipeRecordCriteria : Criteria
    {
        #region 生产通知单号
        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty
             = P<ColorRecipeRecordCriteria>.Register(e => e.ProductionNoteNo);
		
        /// <summary>
        /// 生产通知单号
        /// </summary>
        public string ProductionNoteNo
        {
            // The value lives in the managed property store under ProductionNoteNoProperty rather
            // than in a field. The other string filters below follow the same pattern.
            get { return GetProperty(ProductionNoteNoProperty); }
            set { SetProperty(ProductionNoteNoProperty, value); }
        }
        #endregion
		
        #region 班次Id		
        /// <summary>
        /// 班次Id	
        /// </summary>
        [Label("班次")]
        public static readonly IRefIdProperty ShiftIdProperty
             = P<ColorRecipeRecordCriteria>.RegisterRefId(e => e.ShiftId, ReferenceType.Association);
		
        /// <summary>
        /// 班次
        /// </summary>
        public static readonly RefEntityProperty<Shift> ShiftProperty
             = P<ColorRecipeRecordCriteria>.RegisterRef(e => e.Shift, ShiftIdProperty);
		
        /// <summary>
        /// 班次Id
        /// </summary>
        public double? ShiftId
        {
            // Unlike the entity's non-nullable ShiftId, this filter id is double?, so a criteria
            // with no shift chosen carries null. The id from GetRefNullableId is cast to double?.
            get { return (double?)GetRefNullableId(ShiftIdProperty); }
            set { SetRefNullableId(ShiftIdProperty, value); }
        }

        /// <summary>
        /// 班次
        /// </summary>
        /// <remarks>
        /// 引用实体
        /// </remarks>
        public Shift Shift
        {
            // RegisterRef tied ShiftProperty to ShiftIdProperty, so this Shift entity and ShiftId
            // describe the same reference.
            get { return this.GetRefEntity(ShiftProperty); }
            set { this.SetRefEntity(ShiftProperty, value); }
        }
        #endregion
		
        #region 机台号
        /// <summary>
        /// 机台号
        /// </summary>
        [Label("机台号")]
        public static readonly Property<string> MachineNoProperty
             = P<ColorRecipeRecordCriteria>.Register(e => e.MachineNo);
		
        /// <summary>
        /// 机台号
        /// </summary>
        public string MachineNo
        {
            get { return GetProperty(MachineNoProperty); }
            set { SetProperty(MachineNoProperty, value); }
        }
        #endregion
		
        #region 设备编码
        /// <summary>
        /// 设备编码
        /// </summary>
        [Label("设备编码")]
        public static readonly Property<string> ChildEquipCodeProperty
             = P<ColorRecipeRecordCriteria>.Register(e => e.ChildEquipCode);
		
        /// <summary>
        /// 设备编码
        /// </summary>
        public string ChildEquipCode
        {
            // The label here is 设备编码, while the matching ColorRecipeRecord property carries the
            // label 子设备编码.
            get { return GetProperty(ChildEquipCodeProperty); }
            set { SetProperty(ChildEquipCodeProperty, value); }
        }
        #endregion

        #region 标准配方编码
        /// <summary>
        /// 标准配方编码
        /// </summary>
        [Label("标准配方编码")]
        public static readonly Property<string> StandardRecipeCodeProperty
             = P<ColorRecipeRecordCriteria>.Register(e => e.StandardRecipeCode);
		
        /// <summary>
        /// 标准配方编码
        /// </summary>
        public string StandardRecipeCode
        {
            get { return GetProperty(StandardRecipeCodeProperty); }
            set { SetProperty(StandardRecipeCodeProperty, value); }
        }
        #endregion

        /// <summary>
        /// Resolves the controller at call time instead of holding an instance, and passes this
        /// criteria so the controller receives every filter set above.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ColorRecipeRecordController>().GetColorRecipeRecords(this);
        }
    }
}
