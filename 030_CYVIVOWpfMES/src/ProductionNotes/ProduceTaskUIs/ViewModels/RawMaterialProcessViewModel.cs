using System;
using System.Collections.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.MES.ProductionNotes.Silks;
using CYVIVO.MES.SilkWorkOrders;
using CYVIVO.ObjectModel;

namespace CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels
{
    /// <summary>
    /// Panel for the raw-material process: a two-column info layout with the title on top.
    /// </summary>
    [RootEntity]
    [Serializable]
    public class RawMaterialProcessViewModel : BaseProcessViewModel
    {
        public RawMaterialProcessViewModel(SilkWOProdNote selectData)
        {
            Init(selectData);
            UserCtlType = typeof(RawMaterialProcessForm);
            IsTitleTopVisible = true;
            InfoFieldColumns = 2;
        }

        /// <summary>
        /// 初始化残丝盘信息
        /// </summary>
        public override void InitProductSpinPlates()
        {
            // This process shows no spin plates; an empty collection keeps bindings from seeing
            // null.
            ProductSpinPlates = new ObservableCollection<ProductSpinPlate>();
        }
    }
}
