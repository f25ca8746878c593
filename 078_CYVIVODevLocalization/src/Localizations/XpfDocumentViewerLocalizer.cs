/*
 * Supplies Chinese text for the document viewer strings. GetLocalizedString switches on the
 * requested id, cast from a literal integer, and returns the matching literal after it goes
 * through the L10N extension, while every id without a case goes to the base localizer. The class
 * keeps no fields. The ids fall into toolbar captions with their longer descriptions, zoom
 * presets, group names, bookmark commands and search panel texts.
 */
using System;
using DevExpress.Xpf.Core;

namespace CYVIVO.Dev.Localization.Localizations {
    public class XpfDocumentViewerLocalizer:DevExpress.Xpf.DocumentViewer.DocumentViewerLocalizer {
        /// <summary>
        /// Lookup is by integer value only, so the order of the cases does not matter. Id 0 returns
        /// 文档查看器 (Document viewer).
        /// </summary>
        public override string GetLocalizedString(DevExpress.Xpf.DocumentViewer.DocumentViewerStringId id) {
            switch(id) {
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(0):
                    return "文档查看器".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(22):
                    return "顺时针旋转".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(23):
                    return "逆时针旋转".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(2):
                    return "关闭".L10N();
                // Each longer description sits 25 ids above its short caption: 1 Open pairs with
                // 26 Open document, 2 Close with 27 Close file, and so on through 7 Next with 32
                // Show next page.
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(27):
                    return "关闭文件".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(7):
                    return "下一个".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(32):
                    return "显示下一页。".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(1):
                    return "打开".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(26):
                    return "打开文档".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(6):
                    return "上一页".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(31):
                    return "显示前一页。".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(24):
                    return "上一视图".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(21):
                    return "自适应大小".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(20):
                    return "自适应宽度".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(18):
                    return "实际大小".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(19):
                    return "缩放到页面级别".L10N();
                // Zoom presets rise with the id: 8 gives 10%, 9 gives 25%, 10 gives 50%, 11 gives
                // 75%, 12 gives 100%, and so on up to 17, which gives 500%.
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(12):
                    return "100%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(8):
                    return "10%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(13):
                    return " 125%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(14):
                    return "150%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(15):
                    return "200%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(9):
                    return "25%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(16):
                    return "400%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(17):
                    return "500%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(10):
                    return "50%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(11):
                    return "75%".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(5):
                    return "缩放".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(30):
                    return "更改文件的缩放大小".L10N();
                // Id 3 zooms in and 4 zooms out. Their descriptions are 28 and 29, matching the
                // 25-id offset.
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(3):
                    return "放大".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(28):
                    return "放大以获取 PDF 文档的特写视图。".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(4):
                    return "缩小".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(29):
                    return "缩小以看到页面更多内容".L10N();
                // Ids 33 to 38 name command groups: file, zoom, navigation, rotate and settings,
                // with 37 among them being the page counter text.
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(33):
                    return "文件".L10N();
                // Ids 47 to 50 act on bookmarks: 49 collapses the top level and 50 goes to a
                // bookmark.
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(49):
                    return "折叠顶层书签".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(47):
                    return "展开当前书签".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(48):
                    return "展开当前书签".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(50):
                    return "定位到书签".L10N();
                // Id 52 is the message that the viewer needs a finite height.
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(52):
                    return "文档查看器应该有一个有限的高度。".L10N();
                // Ids 39 to 46 serve the search panel: find, find text, case sensitive, whole
                // word, previous, next, close, and the 搜索： label with its full-width colon. 43, 44
                // and 45 reuse the texts of 6, 7 and 2.
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(41):
                    return "区分大小写".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(45):
                    return "关闭".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(44):
                    return "下一个".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(43):
                    return "上一页".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(46):
                    return "搜索：".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(42):
                    return "全字匹配".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(39):
                    return "查找".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(40):
                    return "查找文本".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(35):
                    return "导航".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(36):
                    return "旋转".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(34):
                    return "缩放".L10N();
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(38):
                    return "设置".L10N();
                // Id 37 keeps the English word of and the {0} slot, so a value 12 would read of
                // 12.
                case (DevExpress.Xpf.DocumentViewer.DocumentViewerStringId)(37):
                    return "of {0}".L10N();
                // Ids with no case, such as 51 or 53, return the base localizer's text.
                default:
                    return base.GetLocalizedString(id);
            }
        
        }
    }
}
