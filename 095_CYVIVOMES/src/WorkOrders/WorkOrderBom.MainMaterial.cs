/*
 * Adds three fields to each work order BOM line: the IsByBill flag, an optional MainMaterial item
 * reference and a free-text Remark. The reference follows the usual pair, a nullable ref-id
 * property plus an entity property registered over it.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using Item = CYVIVO.Items.Item;

namespace CYVIVO.MES.WorkOrders
{
    /// <summary>
    /// 工单BOM：按单标识、主料（替代料所替代的主物料）与备注（计划下达时写入）
    /// </summary>
    public partial class WorkOrderBom
    {
        /// <summary>
        /// 是否按单
        /// </summary>
        [Label("是否按单标识")]
        public static readonly Property<bool> IsByBillProperty = P<WorkOrderBom>.Register(e => e.IsByBill);
        public bool IsByBill
        {
            get { return this.GetProperty(IsByBillProperty); }
            set { this.SetProperty(IsByBillProperty, value); }
        }

        /// <summary>
        /// 主料
        /// </summary>
        [Label("主料")]
        public static readonly IRefIdProperty MainMaterialIdProperty = P<WorkOrderBom>.RegisterRefId(e => e.MainMaterialId, ReferenceType.Normal);
        /// <summary>
        /// Nullable accessors, so a line may carry no main material and then reads null here.
        /// </summary>
        public double? MainMaterialId
        {
            get { return this.GetRefNullableId(MainMaterialIdProperty); }
            set { this.SetRefNullableId(MainMaterialIdProperty, value); }
        }
        /// <summary>
        /// Item here is CYVIVO.Items.Item, fixed by the alias at the top of the file, so the
        /// reference cannot resolve to another Item type.
        /// </summary>
        public static readonly RefEntityProperty<Item> MainMaterialProperty = P<WorkOrderBom>.RegisterRef(e => e.MainMaterial, MainMaterialIdProperty);
        public Item MainMaterial
        {
            get { return this.GetRefEntity(MainMaterialProperty); }
            set { this.SetRefEntity(MainMaterialProperty, value); }
        }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<WorkOrderBom>.Register(e => e.Remark);
        public string Remark
        {
            get { return this.GetProperty(RemarkProperty); }
            set { this.SetProperty(RemarkProperty, value); }
        }
    }
}
