/*
 * Runs before an outsourced-return ASN detail is inserted or updated, and settles its Lot value
 * before the lot is checked. A Lot equal to the LotProperty name is replaced by a code that
 * AsnService generates. On update, a change to LotAtt04 for an item whose batch program uses
 * product lots also resets Lot. Last, any lot other than "LotDefault" is checked against all
 * details of the same ASN.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 外协退料收货明细保存前事件
    /// </summary>
    [Description("外协退料收货明细保存前生成批次编码")]
    [DisplayName("外协退料收货明细保存前事件")]
    public class OutRetAsnDetailSubmitting : OnSubmitting<OutRetAsnDetail>
    {
        /// <summary>
        /// Deletes and other actions pass through untouched.
        /// </summary>
        protected override void Invoke(OutRetAsnDetail entity, EntitySubmittingEventArgs e)
        {
            //参考OutAsnDetailSubmitting
            if (e.Action == SubmitAction.Insert || e.Action == SubmitAction.Update)
            {
                // A Lot holding the literal LotProperty name acts as a marker for "generate a
                // code".
                if (entity.Lot == BaseAsnDetail.LotProperty.Name) //字符替换
                {
                    // An ASN without a supplier passes an empty supplier code to the generator.
                    string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                    entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity,supplierCode, entity.AsnId);
                }

                //更新才做，如果修改物料，切页面上有成品批次。需更新成品批次
                if (e.Action == SubmitAction.Update)
                {
                    //数据库数据
                    AsnDetail detailNew = RF.GetById<AsnDetail>(entity.Id);

                    //物料批次管理程序
                    var itemBatchProgram = AppRuntime.Service.Resolve<ItemBatchProgramController>().GetItemBatchProgram(detailNew.ItemId);

                    //启用成品批次，成品批次更改
                    if (itemBatchProgram != null && itemBatchProgram.IsProductLot && entity.LotAtt04 != detailNew.LotAtt04)
                    {
                        // An emptied LotAtt04 falls back to a generated code. Otherwise the
                        // product lot itself becomes Lot.
                        if (!entity.LotAtt04.IsNotEmpty())
                        { 
                            //重置批次号
                            string supplierCode = entity.Asn.Supplier == null ? string.Empty : entity.Asn.Supplier.Code;
                            entity.Lot = AppRuntime.Service.Resolve<AsnService>().GetBatchProgramCode(entity, supplierCode, entity.AsnId);
                        }
                        else
                        {
                            entity.Lot = entity.LotAtt04;
                        }
                    }
                }

                //批次检查
                if (entity.Lot != "LotDefault")
                {
                    // Passes every detail of the parent ASN, and runs after all Lot reassignments
                    // so that the final value is checked.
                    List<BaseAsnDetail> lstt = entity.Asn.AsnDetailList.OfType<BaseAsnDetail>().ToList();
                    AppRuntime.Service.Resolve<AsnService>().CheckLotItem(entity.AsnId, lstt, entity);
                }
            }
        }
    }
}
