/*
 * Extends bill printing for ShippingOrderSn with six extra fields: item code, name and
 * specification model, the shipping order number, whether the item is serial managed, and the
 * packing label's serial note. GetPropertys appends their names for the ShippingOrderSn type.
 * ConverterData appends their values to the base output in the same order, each followed by
 * Separator, so the two lists must stay aligned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CYVIVO.Common.Prints;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Shipment.Shipment.Printables
{
    /// <summary> 发运单序列号 </summary>
    [DisplayName( "发运单序列号" )]
    [System.Serializable]
    public class ShippingOrderSnPrintable : BillPrintable<ShippingOrderSn>
    {

        #region 方法列表

        public override IEnumerable<string> GetPropertys( System.Type type = null )
        {
            var result = base.GetPropertys( type )
                              .ToList();

            // Any other type gets only the base property list.
            if( type == typeof(ShippingOrderSn) )
            {
                result.Add( "R_ItemCode" );
                result.Add( "R_ItemName" );
                result.Add( "R_ItemSpecificationModel" );
                result.Add( "R_ShippingOrderNo" );

                result.Add( "R_IsSnManage" );
                result.Add( "FSerialNote" );
            }

            return result;
        }

        public override string ConverterData( object data )
        {
            var result = base.ConverterData( data );


            // Data of any other type returns the base conversion unchanged.
            if( data is ShippingOrderSn so )
            {
                var stockData = AppRuntime.Service.Resolve<ItemExtController>()
                            .GetItemStockData( so.ItemId );
                // Stays 否 when no stock data is found for the item or the item is not serial
                // managed.
                var isSnManage = "否";
                if( stockData is not null && stockData.IsSnManage )
                {
                    isSnManage = "是";
                }

                // Finds the packing label by the serial number to read its serial note; a missing
                // label leaves that field empty.
                var packingLabelEx = AppRuntime.Service.Resolve<PackingLabelExController>().GetPackingLabelExByNo(so.SN);

                // A null item, shipping order or note yields an empty field but keeps its
                // separator, so field positions stay fixed.
                result = $"{result}{so.Item?.Code}{Separator}{so.Item?.Name}{Separator}{ so.Item?.SpecificationModel }{Separator}{so.ShippingOrder?.No}{Separator}{isSnManage}{Separator}{packingLabelEx?.FSerialNote}{Separator}";
            }

            return result;
        }

        #endregion

    }
}
