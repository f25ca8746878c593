/*
 * Holds one row of the structure tree view: code, name, FMEA category and an edit flag. Each value
 * is stored in a registered framework property, so reads and writes go through GetProperty and
 * SetProperty instead of fields. Code and Name are marked required, and Code is the display
 * member.
 */
using CYVIVO.Domain;
using CYVIVO.FMEA.Standards;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.FMEA.FmeaRangePlans
{
    /// <summary>
    /// 结构树视图
    /// </summary>
    [RootEntity]
    [Label("结构树")]
    [DisplayMember(nameof(Code))]
    [Serializable]
    public class FmeaStructDesignViewModel : ViewModel
    {
        /// <summary>
        /// 编码属性-通过表达式树得到属性名
        /// </summary>
        [Required]
        [Label("编码")]
        public static readonly Property<string> CodeProperty = P<FmeaStructDesignViewModel>.Register(e => e.Code);

        /// <summary>
        /// 编码
        /// </summary>
        /// <returns></returns>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// 名称属性
        /// </summary>
        [Required]
        [Label("名称")]
        public static readonly Property<string> NameProperty = P<FmeaStructDesignViewModel>.Register(e => e.Name);

        /// <summary>
        /// 名称
        /// </summary>
        /// <returns></returns>
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }

        /// <summary>
        /// Uses the same Standards.FmeaType enum that the structure service switches on to choose
        /// the design, process or MSR node lists.
        /// </summary>
        [Label("FMEA类别")]
        public static readonly Property<FmeaType> FmeaTypeProperty = P<FmeaStructDesignViewModel>.Register(e => e.FmeaType);

        public FmeaType FmeaType
        {
            get { return GetProperty(FmeaTypeProperty); }
            set { SetProperty(FmeaTypeProperty, value); }
        }

        /// <summary>
        /// Registered like the others, so the flag is kept in the property store with the row's
        /// other values.
        /// </summary>
        [Label("是否可编辑")]
        public static readonly Property<bool> DisableEditProperty = P<FmeaStructDesignViewModel>.Register(e => e.DisableEdit);

        public bool DisableEdit
        {
            get { return GetProperty(DisableEditProperty); }
            set { SetProperty(DisableEditProperty, value); }
        }
    }
}
