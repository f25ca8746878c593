using System;
using System.Linq;
using CYVIVO.Barcodes;
using CYVIVO.Common.Configs;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MES.PanelBindings;
using CYVIVO.MES.WIP;
using CYVIVO.MES.WIP.Configs;
using CYVIVO.MES.WorkOrders;
using CYVIVO.ObjectModel;
using CYVIVO.Wpf.MES.WIP;

namespace CYVIVO.Wpf.MES.PanelBindings
{
    /// <summary>
    /// 拼板绑定采集：先扫描拼板码，再扫描拼板上的SN条码，再次扫描拼板码完成绑定并保存
    /// </summary>
    [Serializable]
    [RootEntity]
    [EntityWithConfig(typeof(PanelBindingSnConfig))]
    [Label("拼板绑定")]
    public class PanelBindingViewModel : DataCollectionViewModel<WipController>
    {
        [Label("拼板码")]
        public static readonly Property<string> PanelCodeProperty = P<PanelBindingViewModel>.Register(e => e.PanelCode);
        /// <summary>
        /// 当前拼板码
        /// </summary>
        public string PanelCode
        {
            get { return GetProperty(PanelCodeProperty); }
            set { SetProperty(PanelCodeProperty, value); }
        }

        [Label("拼板码")]
        public static readonly ListProperty<EntityList<PanelAndBarcode>> PanelListProperty = P<PanelBindingViewModel>.RegisterList(e => e.PanelList,
            new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => new EntityList<PanelAndBarcode>()) });
        /// <summary>
        /// 已绑定的拼板（数量为绑定的条码数）
        /// </summary>
        public EntityList<PanelAndBarcode> PanelList
        {
            get { return GetLazyList(PanelListProperty); }
        }

        [Label("SN条码")]
        public static readonly ListProperty<EntityList<PanelAndBarcode>> SnListProperty = P<PanelBindingViewModel>.RegisterList(e => e.SnList,
            new ListPropertyMeta { HasManyType = HasManyType.Composition, DataProvider = new ListLoaderProvider(e => new EntityList<PanelAndBarcode>()) });
        /// <summary>
        /// 当前拼板已扫描、待绑定的SN条码
        /// </summary>
        public EntityList<PanelAndBarcode> SnList
        {
            get { return GetLazyList(SnListProperty); }
        }

        public override void Onload()
        {
            Reset();
        }

        public override void Reset()
        {
            base.Reset();
            PanelCode = null;
            WorkOrder = null;
            SnList.Clear();
            ShowTips("请扫描拼板码".L10N());
        }

        protected override void OnBarcodeChanged(ManagedPropertyChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Barcode)) return;
            try
            {
                ClearInfos();
                var code = Barcode.Trim();
                if (string.IsNullOrEmpty(PanelCode))
                {
                    PanelCode = code;
                    ShowTips("请扫描拼板[{0}]上的SN条码，扫描完成后再次扫描拼板码".L10nFormat(code));
                }
                else if (code == PanelCode)
                {
                    Bind();
                }
                else
                {
                    AddSn(code);
                }
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
            finally
            {
                Barcode = null;
            }
        }

        /// <summary>
        /// 加入SN条码：条码须存在，同一拼板的条码须属于同一工单
        /// </summary>
        private void AddSn(string sn)
        {
            if (SnList.Any(p => p.SN == sn)) throw new ValidationException("条码[{0}]已扫描".L10nFormat(sn));
            var barcode = Resolve<BarcodeController>().GetBarcode(sn) ?? throw new ValidationException("条码[{0}]不存在".L10nFormat(sn));
            if (SnList.Count == 0) WorkOrder = RF.GetById<WorkOrder>(barcode.WorkOrderId);
            else if (barcode.WorkOrderId != WorkOrderId) throw new ValidationException("条码[{0}]不属于工单[{1}]".L10nFormat(sn, WorkOrder?.No));
            SnList.Add(new PanelAndBarcode { PanelCode = PanelCode, SN = sn, WorkOrder = WorkOrder, Qty = 1 });
            ShowTips("拼板[{0}]已扫描{1}个条码，扫描完成后再次扫描拼板码".L10nFormat(PanelCode, SnList.Count));
        }

        /// <summary>
        /// 把已扫描的SN条码绑定到拼板码并保存
        /// </summary>
        private void Bind()
        {
            if (WorkOrder == null) throw new ValidationException("拼板[{0}]没有扫描条码".L10nFormat(PanelCode));
            var saved = Resolve<PanelBindingController>().BindPanelBarcodes(PanelCode, WorkOrder.Id, SnList.Select(p => p.SN).ToList());
            PanelList.Add(new PanelAndBarcode { PanelCode = PanelCode, WorkOrder = WorkOrder, Qty = saved.Count });
            var panelCode = PanelCode;
            PanelCode = null;
            SnList.Clear();
            ShowTips("拼板[{0}]绑定{1}个条码成功，请扫描下一个拼板码".L10nFormat(panelCode, saved.Count));
        }
    }
}
