/*
 * Exposes the review-and-pack steps as API services: reading whether box numbers are created
 * automatically, scanning a shipping order, scanning a box or label barcode, and closing a box.
 * Apart from the config read, each method resolves RePackingListController from the runtime
 * service container and passes its arguments through unchanged, so this class holds no state of
 * its own.
 */
using CYVIVO.Api;
using CYVIVO.Services;
using CYVIVO.Common.Configs;
using CYVIVO.WMS.Shipment.Packings;
using CYVIVO.WMS.Shipment.Packings.Configs;
using CYVIVO.WMS.Shipment.Packings.Datas;
namespace CYVIVO.WMS.Shipment.Interfaces
{
    public class RePackingController : DomainController
    {

        [ApiService("复核装箱：获取是否自动创建箱号配置")]
        [return: ApiReturn("返回获取是否自动创建箱号配置：ShippingOrderDtlData")]
        public virtual bool GetBoxNoConfig()
        {
            // The setting is read for BoxNoConfig, scoped to the RePackingList type; when no value
            // is found, the method returns false.
            var value = ConfigService.GetConfig<BoxNoConfigValue>(new BoxNoConfig(), typeof(RePackingList));//配置结果值
            if (value != null)
            {
                return value.IsAutoCreateBoxNo;
            }
            return false;
        }


        [ApiService("复核装箱：扫描发运单")]
        [return: ApiReturn("返回发运单信息：ShippingOrderDtlData")]
        public virtual ShippingOrderDtlData GetShippingOrderDtls(
            [ApiParameter("发运单号")] string soNo,
            [ApiParameter("箱型")] int boxType
        )
        {
            // The controller is resolved again on each call rather than stored in a field.
            return ((IServiceResolver)AppRuntime.Service).Resolve<RePackingListController>().GetShippingOrderDtls(soNo, boxType);
        }



        [ApiService("复核装箱：扫描箱号、标签")]
        [return: ApiReturn("返回箱号、标签信息：RePackingData")]
        public virtual RePackingData GetBarcode(
            [ApiParameter("扫描条码")] string barcode,
            [ApiParameter("箱号")] string boxNo,
            [ApiParameter("发运单号")] string soNo,
            [ApiParameter("是否自动创建箱号")] bool isAutoCreateBoxNo,
            [ApiParameter("品类混放")] int mixType,
            [ApiParameter("分类层级")] double CategoryLevelId
        )
        {
            return ((IServiceResolver)AppRuntime.Service).Resolve<RePackingListController>().GetBarcode(barcode, boxNo, soNo, isAutoCreateBoxNo, mixType, CategoryLevelId);
        }


        /// <summary>
        /// The submitted data is split into its Model and Details before delegation, so a null data
        /// throws here.
        /// </summary>
        [ApiService("复核装箱：关箱")]
        public virtual void SubmitRePacking(
            [ApiParameter("提交数据")] SubmitRePackingData data
        )
        {
            ((IServiceResolver)AppRuntime.Service).Resolve<RePackingListController>().SubmitRePacking(data.Model, data.Details);
        }

    }
}
