/*
 * Defines the row type behind contract-number selection. Its display member is ContractNo, so a
 * chosen row shows as its contract number. MarketPieceworkController.GetContractNoList creates and
 * fills the rows and gives each one a per-call counter as its Id. Each property is a registered
 * managed property read and written through GetProperty and SetProperty. The contract, customer,
 * product, spec and quantity fields share their names with those of MarketPiecework.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;

using CYVIVO.ZENNOTIA.BaseData;
using CYVIVO.Resources.Employees;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Tech;
using Newtonsoft.Json.Linq;
using CYVIVO.Diagnostics;
using CYVIVO.MetaModel;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Services;

using CYVIVO.CSM;
using CYVIVO.Rbac;
using CYVIVO.LogData;


namespace CYVIVO.MES.MarketPieceworks
{
    [Serializable]
    [RootEntity]
    [CriteriaQuery]
    [Label("合同号选择")]
    [DisplayMember(nameof(ContractNo))]
    public class MarketViewModel : ViewModel
    {
        [Label("合同号")]
        public static readonly Property<string> ContractNoProperty = P<MarketViewModel>.Register(e => e.ContractNo);
        public string ContractNo
        {
            get { return GetProperty(ContractNoProperty); }
            set { SetProperty(ContractNoProperty, value); }
        }
        /// <summary>
        /// NoteNo is set from the note's own No. The controller looks up the customer by
        /// ContractNo, not by this value.
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> NoteNoProperty = P<MarketViewModel>.Register(e => e.NoteNo);
        public string NoteNo
        {
            get { return GetProperty(NoteNoProperty); }
            set { SetProperty(NoteNoProperty, value); }
        }

        /// <summary>
        /// The customer name stays null when the controller finds no sale order whose number equals
        /// ContractNo.
        /// </summary>
        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<MarketViewModel>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }


        /// <summary>
        /// ProductModel holds the distinct product names of the note's work-order lines, joined
        /// with commas. It is an empty string when the note has no lines.
        /// </summary>
        [Label("产品型号")]
        public static readonly Property<string> ProductModelProperty = P<MarketViewModel>.Register(e => e.ProductModel);
        public string ProductModel
        {
            get { return GetProperty(ProductModelProperty); }
            set { SetProperty(ProductModelProperty, value); }
        }


        /// <summary>
        /// Specs is text of the form width×VolumeLong, such as "2.5×25", with at most three
        /// decimals on each side.
        /// </summary>
        [Label("规格")]
        public static readonly Property<string> SpecsProperty = P<MarketViewModel>.Register(e => e.Specs);
        public string Specs
        {
            get { return GetProperty(SpecsProperty); }
            set { SetProperty(SpecsProperty, value); }
        }


        /// <summary>
        /// The order quantity is copied from the note's Qty without conversion.
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<MarketViewModel>.Register(e => e.OrderQty);
        public decimal OrderQty
        {
            get { return GetProperty(OrderQtyProperty); }
            set { SetProperty(OrderQtyProperty, value); }
        }





    }
}
