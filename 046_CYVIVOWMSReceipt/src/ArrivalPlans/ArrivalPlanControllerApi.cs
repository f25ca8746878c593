/*
 * Serves arrival plan data as API services for drop-down and picker lists: recent car numbers,
 * items booked per car grouped by plan creation date, recent purchase orders and their lines, and
 * one plan detail by Id. A submission service validates the plate, duplicates and arrival time,
 * then creates a one-line plan. It takes the plan number from ArrivalPlanController. Several
 * lookups share the same window, from midnight seven days ago onward. The classes at the end are
 * the plain shapes these services send and receive.
 */
using CYVIVO.Api;
using CYVIVO.Domain;
using CYVIVO.PO.PurchaseOrders;
using CYVIVO.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CYVIVO.Common;
using CYVIVO.Core.Common;
using CYVIVO.Tech;
using CYVIVO.Domain.Validation;

namespace CYVIVO.WMS.Receipt.ArrivalPlans
{
    public class ArrivalPlanControllerApi : DomainController
    {
        [ApiService("获取最近一周预约车辆车牌号")]
        [return: ApiReturn("返回基础数据  ReturnBaseType")]
        public virtual List<returnStrBaseType> GetCardNo()
        {
            // The window starts at midnight seven days back and excludes that instant. Run at
            // 10:00 on the 15th, it keeps plans created after 00:00 on the 8th.
            var date = DateTime.Now;
            date = date.AddDays(-7);
            var date7 = date.Date;
            // Grouping by car number yields each plate once, used as both name and value.
            var list = Query<ArrivalPlan>().
                Where(m => m.CreateDate > date7).
                GroupBy(m => m.CarNumber).
                Select(m => new { name = m.CarNumber, value = m.CarNumber }).
                ToList<returnStrBaseType>();

            return list.ToList(); ;
        }


        /// <summary>
        /// 根据ID获取到货计划
        /// </summary>
        /// <returns></returns>
        [ApiService("根据ID获取到货计划")]
        [return: ApiReturn("返回到货计划  ArrivalPlan")]
        public virtual ReturnEditCarData GetArrivalPlanById(double Id)
        {
            // Id is an ArrivalPlanDetail Id. Number, date and contact fields are read through its
            // ArrivalPlan, and the date is formatted as text.
            var rt = RF.GetById<ArrivalPlanDetail>(Id, new EagerLoadOptions().LoadWithViewProperty());
            var rts = new ReturnEditCarData();
            rts.No = rt.ArrivalPlan.No;
            rts.ItemCode = rt.ItemCode;
            rts.ItemName = rt.ItemName;
            rts.CarNumber = rt.CarNumber;
            rts.PlanArrivalDate = rt.ArrivalPlan.PlanArrivalDate.ToString("yyyy-MM-dd HH:mm:ss");
            rts.ContactsNumber = rt.ArrivalPlan.ContactsNumber;
            rts.Contacts = rt.ArrivalPlan.Contacts;
            return rts;
        }
      

        /// <summary>
        /// 根据车牌号获取物料
        /// </summary>
        /// <param name="cardNumber"></param>
        /// <returns></returns>
        [ApiService("根据车牌号获取物料")]
        [return: ApiReturn("返回基础数据  ReturnBaseType")]
        public virtual List<SelectItemByDate> GetItemByCardNumber(string cardNumber)
        {
            var date = DateTime.Now;
            date = date.AddDays(-7);
            var date7 = date.Date;
            // Details come from plans created in the same seven-day window for the exact car
            // number.
            var details = Query<ArrivalPlanDetail>().Where(m => m.ArrivalPlan.CreateDate > date7 && m.ArrivalPlan.CarNumber == cardNumber).ToList(imports: new EagerLoadOptions().LoadWithViewProperty());

            // Grouping uses the full CreateDate timestamp, so two plans created on the same day at
            // different times give two headers with the same short date.
            var detailsByCreateDate = details.GroupBy(m => m.ArrivalPlan.CreateDate).ToDictionary(p => p.Key, p => p);
            List<SelectItemByDate> selectItemByDates = new List<SelectItemByDate>();

            detailsByCreateDate.ForEach(d =>
            {
                //插入Header
                SelectItemByDate header = new SelectItemByDate();
                header.value = d.Key.ToShortDateString();
                header.name = d.Key.ToShortDateString();
                // Headers get parent "0". Each item's parent is its header's date text, and its
                // value is the detail Id, which GetArrivalPlanById takes.
                header.parent = "0";
                selectItemByDates.Add(header);

                foreach (var item in d.Value)
                {
                    //插入Item
                    SelectItemByDate selectItemByDate = new SelectItemByDate();
                    selectItemByDate.name = item.ItemName;
                    selectItemByDate.parent = header.value.ToString();
                    selectItemByDate.value = item.Id.ToString();
                    selectItemByDate.code = item.ItemCode;
                    selectItemByDates.Add(selectItemByDate);
                }
            });

            return selectItemByDates;
        }


        /// <summary>
        /// 创建到货计划
        /// </summary>
        /// <returns></returns>
        [ApiService("创建到货计划")]
        [return: ApiReturn("返回布尔值")]
        public virtual bool SubmmitArrivaData([ApiParameter("提交数据")] SumbitArrivalPlan data)
        {
            string reg = @"^([京津沪渝冀豫云辽黑湘皖鲁新苏浙赣鄂桂甘晋蒙陕吉闽贵粤青藏川宁琼使领A-Z]{1}[a-zA-Z](([DF]((?![IO])[a-zA-Z0-9](?![IO]))[0-9]{4})|([0-9]{5}[DF]))|[京津沪渝冀豫云辽黑湘皖鲁新苏浙赣鄂桂甘晋蒙陕吉闽贵粤青藏川宁琼使领A-Z]{1}[A-Z]{1}[A-Z0-9]{4}[A-Z0-9挂学警港澳]{1})$";

            Regex plateRegex=new Regex(reg);
            // Upper-casing happens before matching, so lowercase input passes, and the upper-cased
            // plate is what gets stored.
            data.CardNumber = data.CardNumber.ToUpper();
            var matches = plateRegex.Match(data.CardNumber);
            if(!matches.Success)
            {
                throw new ValidationException("车牌号不合法".L10N());
            }

            // A second plan for the same purchase order line and car number is refused.
            var count = Query<ArrivalPlanDetail>().Where(p => p.PurchaseOrderDetailId == data.PurchaseOrderDetailId && p.ArrivalPlan.CarNumber == data.CardNumber).Count();
            if (count > 0)
            {
                throw new ValidationException("车牌号相同不可进行保存".L10N());
            }
            // The planned arrival time must not be earlier than the moment of submission.
            if (Convert.ToDateTime(data.PlanArrivalDate) < DateTime.Now)
            {
                throw new ValidationException("到货时间不可小于当前时间".L10N());
            }

            var detail = RF.GetById<PurchaseOrderDetail>(data.PurchaseOrderDetailId);
            if (detail == null)
            {
                throw new ValidationException("无采购订单号".L10N());
            }
            // Any exception inside this block, including a missing number rule, is replaced by a
            // generic save-failed validation error.
            try
            {
                var arrivalplan = new ArrivalPlan();
                arrivalplan.No = AppRuntime.Service.Resolve<ArrivalPlanController>().GetArrivalPlanNo();
                arrivalplan.CarNumber = data.CardNumber;
                arrivalplan.PlanArrivalDate = data.PlanArrivalDate;
                arrivalplan.Contacts = data.Contacts;
                arrivalplan.ContactsNumber = data.ContactsNumber;
                arrivalplan.ArrivalState = ArrivalState.Save;
                arrivalplan.IsPlan = true;

                var arrivalpland = new ArrivalPlanDetail();
                arrivalpland.PurchaseOrderDetailId = data.PurchaseOrderDetailId;
                arrivalpland.PurchaseOrderId = detail.PurchaseOrderId;
                arrivalpland.LineNo = 1;
                arrivalpland.PlanReceiptAmount = data.ActualQty;
                arrivalplan.ArrivalPlanDetailList.Add(arrivalpland);
                RepositoryFactory.Save(arrivalplan);
                return true;
            }
            catch (Exception)
            {
                throw new ValidationException("保存失败".L10N());
            }
        }


        /// <summary>
        /// 根据采购订单获取采购明细
        /// </summary>
        /// <param name="id"></param>
        [ApiService("根据采购订单获取采购明细")]
        [return: ApiReturn("返回基础数据  List<ReturnBaseType> ")]
        public virtual List<SelectItemByDate> GetItemByPurchaseOrder(double id)
        {
            List<SelectItemByDate> baseTypes = new List<SelectItemByDate>();
            //获取采购订单中所有的物料
            var purchaseOrderitemList = Query<PurchaseOrderDetail>().Join<CYVIVO.Items.Item>((a, b) => a.ItemId == b.Id).Where<PurchaseOrderDetail>((a, b) => b.PurchaseOrder.Id == id).ToList(imports: new EagerLoadOptions().LoadWithViewProperty());

            foreach (var item in purchaseOrderitemList)
            {
                var de = new SelectItemByDate();
                de.name = item.Item.Name;
                // value carries the purchase order detail Id, the same kind of Id that
                // SubmmitArrivaData expects in PurchaseOrderDetailId.
                de.value = item.Id.ToString();
                de.code = item.ItemCode;
                baseTypes.Add(de);
            }

            return baseTypes;
        }


        /// <summary>
        /// 获取最近一周采购订单数据
        /// </summary>
        /// <returns></returns>
        [ApiService("获取最近一周采购订单数据")]
        [return: ApiReturn("返回采购订单数据  EntityList<PurchaseOrder> ")]
        public virtual List<ReturnBaseType> GetPurchaseOrderListForArrival()
        {
            var date = DateTime.Now;
            date = date.AddDays(-7);
            var date7 = date.Date;
            // Orders created in the last seven days are listed unless they are cancelled, closed
            // or stopping. value is the order Id, which GetItemByPurchaseOrder takes.
            var baseType = Query<PurchaseOrder>().Where(p => p.State != PO.PurchaseOrders.State.Canceled
                    && p.State != PO.PurchaseOrders.State.Closed
                    && p.State != PO.PurchaseOrders.State.Stopping
                    && p.CreateDate > date7).ToList();

            var baseTypes = new List<ReturnBaseType>();
            foreach (var item in baseType)
            {
                var de = new ReturnBaseType();
                de.name = item.No;
                de.value = item.Id;
                baseTypes.Add(de);
            }

            return baseTypes;
        }
    }

    #region 类

    /// <summary>
    /// 日期小组件返回值Model
    /// </summary>
    [Serializable]
    public class SelectItemByDate
    {
        /// <summary>
        /// Header rows hold the date in name and value. Item rows hold the item name, the detail Id
        /// and the item code, and point back to their header through parent.
        /// </summary>
        public string name { get; set; }

        public string value { get; set; }

        public string parent { get; set; }

        public string code { get; set; }
    }

    /// <summary>
    /// 提交车辆
    /// </summary>
    [Serializable]
    public class SumbitArrivalPlan
    {
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// 到货时间
        /// </summary>
        public DateTime PlanArrivalDate { get; set; }

        /// <summary>
        /// 收货人
        /// </summary>
        public string Contacts { get; set; }

        /// <summary>
        /// 收货人电话
        /// </summary>
        public string ContactsNumber { get; set; }

        /// <summary>
        /// 采购订单Id
        /// </summary>
        public double PurchaseOrderDetailId { get; set; }

        /// <summary>
        /// 计划收货数量
        /// </summary>
        public decimal ActualQty { get; set; }
    }

    /// <summary>
    /// 接口返回基础类
    /// <para>封装后由分装器处理</para>
    /// </summary>
    public class ReturnBaseType
    {

        /// <summary>
        /// 对应下拉框name
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 对应下拉框value
        /// </summary>
        public double value { get; set; }

    }

    /// <summary>
    /// 接口返回基础类
    /// <para>封装后由分装器处理</para>
    /// </summary>
    public class returnStrBaseType
    {

        /// <summary>
        /// 对应下拉框name
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 对应下拉框value
        /// </summary>
        public string value { get; set; }

    }

    #endregion

    /// <summary>
    /// Flat mix of detail and header fields returned by GetArrivalPlanById, with the arrival date
    /// already rendered as text.
    /// </summary>
    [Serializable]
    public class ReturnEditCarData
    {
        /// <summary>
        /// 到货计划号/预约号
        /// </summary>
        public string No { get; set; }
        /// <summary>
        /// 料号
        /// </summary>
        public string ItemCode { get; set; }
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName { get; set; }
        /// <summary>
        /// 车牌号
        /// </summary>
        public string CarNumber { get; set; }
        /// <summary>
        /// 预计到货日期
        /// </summary>
        public string PlanArrivalDate { get; set; }
        /// <summary>
        /// 联系人
        /// </summary>
        public string Contacts { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string ContactsNumber { get; set; }
    }
}
