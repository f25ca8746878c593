/*
 * Backs a process screen shown with RawMaterialProcessForm for one production note and work order
 * pair. It builds a two-column list of note, work order and product fields and leaves the spin
 * plate list empty.
 */
using System;
using System.Collections.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
    [RootEntity]
    [Serializable]
    public class RawMaterialProcessViewModel : BaseProcessViewModel
    {
        /// <summary>
        /// Init runs first, then the form type and layout are set. This screen shows two info
        /// columns.
        /// </summary>
        public RawMaterialProcessViewModel(SilkWOProdNote selectData)
        {
            Init(selectData);
            UserCtlType = typeof(RawMaterialProcessForm);
            IsTitleTopVisible = true;
            InfoFieldColumns = 2;
        }

        /// <summary>
        /// 通知单的基本信息：通知单号、工单号、产品、计划时间、数量、状态与备注
        /// </summary>
        public override void InitProdNotePropertys()
        {
            var note = this.SilkWOProdNote.ProductionNote;
            // Entries are built in one initializer in display order, with labels localised through
            // L10N. Qty shows up to five decimals with no trailing zeros, so 1.25 shows as "1.25".
            this.ProdNotePropertys = new ObservableCollection<ProdNoteProperty>
            {
                new ProdNoteProperty { InfoName = "通知单号:".L10N(), InfoValue = note.No },
                new ProdNoteProperty { InfoName = "工单号:".L10N(), InfoValue = this.SilkWOProdNote.WorkOrder.No },
                new ProdNoteProperty { InfoName = "产品编码:".L10N(), InfoValue = this.SilkWOProdNote.WorkOrder.Product.Code },
                new ProdNoteProperty { InfoName = "产品名称:".L10N(), InfoValue = this.SilkWOProdNote.WorkOrder.Product.Name },
                new ProdNoteProperty { InfoName = "计划开始时间:".L10N(), InfoValue = Convert.ToString(note.PlanBeginDate) },
                new ProdNoteProperty { InfoName = "计划结束时间:".L10N(), InfoValue = Convert.ToString(note.PlanEndDate) },
                new ProdNoteProperty { InfoName = "数量:".L10N(), InfoValue = note.Qty.ToString("0.#####") },
                new ProdNoteProperty { InfoName = "通知单状态:".L10N(), InfoValue = note.State.ToLabel() },
                new ProdNoteProperty { InfoName = "备注:".L10N(), InfoValue = note.Remark }
            };
        }

        /// <summary>
        /// 初始化残丝盘信息
        /// </summary>
        public override void InitProductSpinPlates()
        {
            // No spin plates are loaded here. The list is set empty so it is not null.
            ProductSpinPlates = new ObservableCollection<ProductSpinPlate>();
        }
    }
}
