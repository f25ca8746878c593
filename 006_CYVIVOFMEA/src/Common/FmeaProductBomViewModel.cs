/*
 * View model for a product BOM entry with a code and a name, each registered as a framework
 * property with validation attributes.
 */
using System;
using CYVIVO.Domain;

namespace CYVIVO.FMEA.Common
{
    [RootEntity]
    [Serializable]
    public class FmeaProductBomViewModel : ViewModel
    {
        /// <summary>
        /// 编码
        /// </summary>
        [LabelOfProperty("编码"), Required, NotDuplicate]
        public static readonly Property<string> CodeProperty = P<FmeaProductBomViewModel>.Register(e => e.Code);
        /// <summary>
        /// Code must be present and must not duplicate another; Name below has the same rules plus
        /// a 40-character limit.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 名称
        /// </summary>
        [LabelOfProperty("名称"), Required, NotDuplicate, MaxLength(40)]       
        public static readonly Property<string> NameProperty = P<FmeaProductBomViewModel>.Register(e => e.Name);
        public string Name
        {
            get { return GetProperty(NameProperty); }
            set { SetProperty(NameProperty, value); }
        }
    }
}
