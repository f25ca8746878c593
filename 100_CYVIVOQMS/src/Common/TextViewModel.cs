/*
 * A view model that carries one string, Content, which is also its display member. Unlike
 * DefectDescription, which has MaxLength(2000), Content has no length attribute.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Services;
using CYVIVO.ObjectModel;


namespace CYVIVO.QMS.Common
{
    [Label("内容")]
    [Serializable]
    [RootEntity]
    [DisplayMember("Content")]
    public class TextViewModel : ViewModel
    {
        /// <summary>
        /// 专用于处理带特殊格式长文本数据的传输（且长度可以大于DataDictionary中的 ApplicationConstants.StringMaxLength 属性定义的 2000）
        /// </summary>
        [Label("内容")]
        public static readonly Property<string> ContentProperty = P<TextViewModel>.Register(e => e.Content);
        public string Content
        {
            get { return GetProperty(ContentProperty); }
            set { SetProperty(ContentProperty, value); }
        }
    }
}
