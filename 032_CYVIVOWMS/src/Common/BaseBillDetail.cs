/*
 * Defines the line-level fields that bill detail rows share: a line number, source and ERP
 * references, and two flags for ERP upload steps. Stored fields follow the managed property
 * pattern: they are registered with P<BaseBillDetail>.Register and read and written through
 * GetProperty and SetProperty. LineNoReadOnly is the one computed field. It is registered
 * read-only with GetLineNoReadOnly as its value source and LineNoProperty as its dependency, and
 * it turns the text line number into a nullable integer.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Common
{
    /// <summary>
    /// 单据明细基类
    /// </summary>
    [Serializable, ChildEntity, Label("单据明细基类")]
    [DisplayMember("LineNo")]
    public class BaseBillDetail : DataEntity
    {
        /// <summary>
        /// 行号
        /// </summary>	
        [Required, Label("行号"), MaxLength(80)]public static readonly Property<string> LineNoProperty = P<BaseBillDetail>.Register(e => e.LineNo);
        /// <summary>
        /// LineNo is kept as required text of up to 80 characters, and DisplayMember on the class
        /// shows it as the row's text.
        /// </summary>
        [Label("行号")]public string LineNo
        {
            get
            { return GetProperty(LineNoProperty); }
            set
            { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// 来源主键
        /// </summary>	
        [Label("来源主键")]public static readonly Property<string> SourceKeyProperty = P<BaseBillDetail>.Register(e => e.SourceKey);
        [Label("来源主键")]public string SourceKey
        {
            get
            { return GetProperty(SourceKeyProperty); }
            set
            { SetProperty(SourceKeyProperty, value); }
        }

        /// <summary>
        /// ERP单号
        /// </summary>	
        [Label("ERP单号")]public static readonly Property<string> SapVoucherProperty = P<BaseBillDetail>.Register(e => e.SapVoucher);
        /// <summary>
        /// SapVoucher and ErpBillNo carry the same label, so only their property names tell them
        /// apart.
        /// </summary>
        [Label("ERP单号")]
        public string SapVoucher
        {
            get
            { return GetProperty(SapVoucherProperty); }
            set
            { SetProperty(SapVoucherProperty, value); }
        }
        /// <summary>
        /// ERPId
        /// </summary>	
        [Label("ERPId")]public static readonly Property<string> ErpKeyProperty = P<BaseBillDetail>.Register(e => e.ErpKey);
        [Label("ERPId")]
        public string ErpKey
        {
            get
            { return GetProperty(ErpKeyProperty); }
            set
            { SetProperty(ErpKeyProperty, value); }
        }

        /// <summary>
        /// ERP单号
        /// </summary>	
        [Label("ERP单号")]public static readonly Property<string> ErpBillNoProperty = P<BaseBillDetail>.Register(e => e.ErpBillNo);
        [Label("ERP单号")]
        public string ErpBillNo
        {
            get
            { return GetProperty(ErpBillNoProperty); }
            set
            { SetProperty(ErpBillNoProperty, value); }
        }
        /// <summary>
        /// ERP订单主键
        /// </summary>	
        [Label("ERP订单主键")]public static readonly Property<string> ErpBillKeyProperty = P<BaseBillDetail>.Register(e => e.ErpBillKey);
        [Label("ERP订单主键")]
        public string ErpBillKey
        {
            get
            { return GetProperty(ErpBillKeyProperty); }
            set
            { SetProperty(ErpBillKeyProperty, value); }
        }

        /// <summary>
        /// 上传ERP下推
        /// </summary>
        [Label("上传ERP下推")]public static readonly Property<bool> IsUploadErpProperty = P<BaseBillDetail>.Register(e => e.IsUploadErp);
        /// <summary>
        /// IsUploadErp and IsUploadErpSave are independent flags, so a row can have one set without
        /// the other.
        /// </summary>
        [Label("上传ERP下推")]
        public bool IsUploadErp
        {
            get
            {
                return GetProperty(IsUploadErpProperty);
            }
            set
            {
                SetProperty(IsUploadErpProperty, value);
            }
        }
        /// <summary>
        /// 上传ERP保存
        /// </summary>
        [Label("上传ERP保存")]public static readonly Property<bool> IsUploadErpSaveProperty = P<BaseBillDetail>.Register(e => e.IsUploadErpSave);
        [Label("上传ERP保存")]
        public bool IsUploadErpSave
        {
            get
            { 
                return GetProperty(IsUploadErpSaveProperty); 
            }
            set
            { 
                SetProperty(IsUploadErpSaveProperty, value);
            }
        }


        /// <summary>
        /// 行号(只读)
        /// </summary>
        [Label("行号(只读")]public static readonly Property<int?> LineNoReadOnlyProperty = P<BaseBillDetail>.RegisterReadOnly(e => e.LineNoReadOnly, e => e.GetLineNoReadOnly(), LineNoProperty);
        /// <summary>
        /// Has no setter. The value comes only from GetLineNoReadOnly, and LineNoProperty is listed
        /// as the property it depends on.
        /// </summary>
        [Label("行号(只读")]public int? LineNoReadOnly
        {
            get
            { return GetProperty(LineNoReadOnlyProperty); }
        }
        /// <summary>
        /// Parses LineNo as a whole number: "10" gives 10, while "10a" or null fail int.TryParse
        /// and give null. Non-numeric line numbers therefore read as null rather than raising an
        /// error.
        /// </summary>
        private int? GetLineNoReadOnly()
        {
            int lineNo;
            if (int.TryParse(LineNo, out lineNo)) return lineNo;
            return null;
        }


    }



}
