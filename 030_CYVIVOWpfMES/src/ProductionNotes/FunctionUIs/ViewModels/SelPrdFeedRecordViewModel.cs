/*
 * Lets the user pick one feed record of the current production note and then one batch detail of
 * that record. The constructor loads the note's feed records once through the controller. After
 * the selected record changes, the caller must call QueryFeedRecordDtls to reload the detail list.
 * That method clears the selected batch first, so a batch of the previous record does not stay
 * selected. All four values are managed properties registered on this type.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.ProductFeedRecords.Datas;
using CYVIVO.MES.ProductFeedRecords;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.ProductionNotes.ProduceTaskUIs.ViewModels;

namespace CYVIVO.Wpf.MES.ProductionNotes.FunctionUIs.ViewModels
{
    /// <summary>
    /// 退料组件选择：通知单的投料记录（组件），选中记录时列出其批次明细
    /// </summary>
    [Serializable, RootEntity]
    public class SelPrdFeedRecordViewModel : ViewModel
    {
        /// <summary>
        /// vm and its SilkWOProdNote must be non-null, because the note's ProductionNoteId is read
        /// here; Item1 of the returned tuple is the record list.
        /// </summary>
        public SelPrdFeedRecordViewModel(BaseProcessViewModel vm)
        {
            this.DataContext = vm;
            this.ProdFeedRecordDatas = AppRuntime.Service.Resolve<ProductFeedRecordController>()
                .GetProductFeedRecords(vm.SilkWOProdNote.ProductionNoteId, null).Item1;
        }

        /// <summary>
        /// The process view model passed to the constructor; nothing else in this class reads it
        /// after construction.
        /// </summary>
        public BaseProcessViewModel DataContext { get; set; }

        [Label("投料记录")]
        public static readonly Property<List<ProdFeedRecordData>> ProdFeedRecordDatasProperty = P<SelPrdFeedRecordViewModel>.Register(e => e.ProdFeedRecordDatas);
        public List<ProdFeedRecordData> ProdFeedRecordDatas
        {
            get { return GetProperty(ProdFeedRecordDatasProperty); }
            set { SetProperty(ProdFeedRecordDatasProperty, value); }
        }

        [Label("选中的投料记录")]
        public static readonly Property<ProdFeedRecordData> SelProdFeedRecordDataProperty = P<SelPrdFeedRecordViewModel>.Register(e => e.SelProdFeedRecordData);
        public ProdFeedRecordData SelProdFeedRecordData
        {
            get { return GetProperty(SelProdFeedRecordDataProperty); }
            set { SetProperty(SelProdFeedRecordDataProperty, value); }
        }

        [Label("批次明细")]
        public static readonly Property<List<ProdFeedRecordDtlData>> ProdFeedRecordDtlDatasProperty = P<SelPrdFeedRecordViewModel>.Register(e => e.ProdFeedRecordDtlDatas);
        public List<ProdFeedRecordDtlData> ProdFeedRecordDtlDatas
        {
            get { return GetProperty(ProdFeedRecordDtlDatasProperty); }
            set { SetProperty(ProdFeedRecordDtlDatasProperty, value); }
        }

        [Label("选中的批次")]
        public static readonly Property<ProdFeedRecordDtlData> SelProdFeedRecordDtlDataProperty = P<SelPrdFeedRecordViewModel>.Register(e => e.SelProdFeedRecordDtlData);
        public ProdFeedRecordDtlData SelProdFeedRecordDtlData
        {
            get { return GetProperty(SelProdFeedRecordDtlDataProperty); }
            set { SetProperty(SelProdFeedRecordDtlDataProperty, value); }
        }

        /// <summary>
        /// 查询选中投料记录的批次明细
        /// </summary>
        public void QueryFeedRecordDtls()
        {
            // With no selected record the detail list becomes an empty list rather than null;
            // otherwise the details are fetched by the selected record's Id.
            this.SelProdFeedRecordDtlData = null;
            this.ProdFeedRecordDtlDatas = this.SelProdFeedRecordData == null ? new List<ProdFeedRecordDtlData>()
                : AppRuntime.Service.Resolve<ProductFeedRecordController>().GetProductFeedRecordDtls(this.SelProdFeedRecordData.Id, null).Item1;
        }
    }
}
