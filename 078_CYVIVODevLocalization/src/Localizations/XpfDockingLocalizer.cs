/*
 * Supplies Chinese text for the docking layout strings. GetLocalizedString matches the requested
 * id, cast from a literal integer, against a fixed switch and returns the chosen literal after
 * passing it through the L10N extension. Ids with no case go to the base localizer, so an
 * untranslated string still gets the base text instead of failing. The class keeps no fields of
 * its own. Several ids share the same literal, and each still needs its own case because a switch
 * cannot list one value twice.
 */
using System;
using DevExpress.Xpf.Core;

namespace CYVIVO.Dev.Localization.Localizations {
    /// <summary>
    /// Derives from the docking localizer and overrides only GetLocalizedString, so every other
    /// inherited member behaves as in the base class.
    /// </summary>
    public class XpfDockingLocalizer:DevExpress.Xpf.Docking.Base.DockingLocalizer {
        /// <summary>
        /// Finds id by its integer value alone. The order of the cases has no effect on the result,
        /// because each label is a distinct constant and C# rejects a repeated label at compile
        /// time.
        /// </summary>
        public override string GetLocalizedString(DevExpress.Xpf.Docking.Base.DockingStringId id) {
            // Example: id 68 matches the case that returns 关闭 (Close), that literal goes through
            // L10N and the outcome is returned. Id 132 has no case and reaches the default branch.
            switch(id) {
                // Ids 118 to 121 each return a caption ending in 操作 (operation): 118 docking, 119
                // floating, 120 auto-hide and 121 closing.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(120):
                    return "自动隐藏操作".L10N();
                // Ids 125 to 131 form one choice set. 125 and 130 say the control is or is not
                // added to the panel, 126 and 128 are the longer explanations of the new-group and
                // replace options, 127 names the replace option, 129 is Cancel and 131 is ask next
                // time.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(125):
                    return "将该控件添加到面板上".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(126):
                    return "选择该选项创建一个新的布局分组，并将它指定到面板的内容中.新建和已存在的控件将被移到新创建的布局分组中.".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(129):
                    return "取消".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(130):
                    return "未将该控件添加到面板上".L10N();
                // The {0} in this literal is a composite-format slot, so a substituted value Panel
                // reads 新建(Panel). An edited translation must keep the slot, or the value has no
                // place in the text.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(124):
                    return "新建({0})".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(127):
                    return "替换已存在的控件".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(128):
                    return "选择该选项，用新控件去替换已存在的控件.".L10N();
                // Ids 56 and 72 both return 恢复 (Restore) as separate cases, so changing one leaves
                // the other as it is. The same holds for 68 and 18 (关闭) and for 81 and 19 (关闭面板).
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(56):
                    return "恢复".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(55):
                    return "保存".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(131):
                    return "下次询问".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(57):
                    return "显示可见项".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(81):
                    return "关闭面板".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(121):
                    return "关闭操作".L10N();
                // Ids 68 to 77 give short pane captions: close, auto-hide, minimize, maximize,
                // restore, scroll to next, scroll to previous, hide, expand and collapse.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(69):
                    return "自动隐藏".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(68):
                    return "关闭".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(77):
                    return "折叠".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(76):
                    return "展开".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(75):
                    return "隐藏".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(71):
                    return "最大化".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(70):
                    return "最小化".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(72):
                    return "恢复".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(73):
                    return "滚动到下一个".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(74):
                    return "滚动到前一个".L10N();
                // Ids 63 to 66 name item kinds: 63 label, 64 empty space item, 65 separator, 66
                // splitter.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(64):
                    return "空白区域项".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(63):
                    return "标签".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(65):
                    return "分隔符".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(66):
                    return "拆分器".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(118):
                    return "停靠操作".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(80):
                    return "活动文档".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(79):
                    return "活动面板".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(88):
                    return "文档".L10N();
                // Ids 85 and 84 are hints for an empty group (right-click for the context menu)
                // and an empty panel (drop controls here to build the layout).
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(85):
                    return "分组为空.右击此处通过上下文菜单来创建面板.".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(84):
                    return "面板为空.拖放控件到此处来创建您的布局.".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(86):
                    return "布局项".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(87):
                    return "面板".L10N();
                // Id 82 asks whether to go on although the current layout will be cleared. Its
                // full-width question mark is part of the returned text.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(82):
                    return "将清除当前布局,您确定要继续吗？".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(83):
                    return "加载布局".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(119):
                    return "浮动操作".L10N();
                // Ids 60, 59 and 58 carry no words of their own. 59 and 58 return just {0}, so the
                // whole text is the substituted value, and 60 appends a colon, so a value Name
                // gives Name:.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(60):
                    return "{0}:".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(59):
                    return "{0}".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(58):
                    return "{0}".L10N();
                // Ids 122 and 83 share 加载布局 (Load layout), and 123 and 103 share 重置布局 (Reset
                // layout), each pair as separate cases.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(122):
                    return "加载布局".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(92):
                    return "添加文档".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(89):
                    return "添加面板".L10N();
                // Ids 2 to 9 mostly cover caption image placement and sides: 2 is the image
                // position caption, 3 and 4 are before and after the text, and 6 to 9 are left,
                // right, top and bottom.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(4):
                    return "在文本之后".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(16):
                    return "自动隐藏".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(3):
                    return "在文本之前".L10N();
                // Ids 12 and 13 start and end customization, and 10 and 11 hide and show the
                // customization form.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(12):
                    return "开始自定义".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(9):
                    return "下边".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(99):
                    return "标题水平对齐方式".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(2):
                    return "标题图片位置".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(5):
                    return "标题闻之".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(100):
                    return "标题垂直对齐方式".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(18):
                    return "关闭".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(50):
                    return "除此之外全部关闭".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(19):
                    return "关闭面板".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(21):
                    return "折叠".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(106):
                    return "内容水平对齐".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(107):
                    return "内容水平对齐".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(101):
                    return "控件水平对齐方式".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(102):
                    return "控件垂直对齐方式".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(95):
                    return "创建默认布局".L10N();
                // Ids 14 to 17 are the dock, float, auto-hide and hide commands. 16 and 69 both
                // return 自动隐藏, and 17 and 75 both return 隐藏.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(14):
                    return "停靠".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(96):
                    return "标题位置".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(98):
                    return "分组方向".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(97):
                    return "分组样式".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(13):
                    return "结束自定义".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(20):
                    return "展开".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(15):
                    return "浮动".L10N();
                // Ids 24, 32 and 67 all return 分组 (Group). 25 and 98 share 分组方向 (group
                // orientation), and 97 and 30 share 分组样式 (group style).
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(24):
                    return "分组".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(25):
                    return "分组方向".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(17):
                    return "隐藏".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(10):
                    return "隐藏自定义窗体".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(94):
                    return "隐藏文档".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(22):
                    return "隐藏项".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(91):
                    return "隐藏面板".L10N();
                // Ids 26 and 27 are horizontal and vertical. 36 to 40 hold the horizontal
                // alignment caption and its left, right, center and distributed values. 41 to 45
                // hold the vertical alignment caption and its top, bottom, center and distributed
                // values.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(26):
                    return "水平".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(36):
                    return "水平对齐方式".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(39):
                    return "水平居中".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(37):
                    return "水平左对齐".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(38):
                    return "水平右对齐".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(40):
                    return "水平分散对齐".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(6):
                    return "左边".L10N();
                // Id 109 keeps the Latin abbreviation MDI in front of 样式 (style).
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(109):
                    return "MDI样式".L10N();
                // Ids 49 and 48 move an item to the next and the previous tab group.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(49):
                    return "移到下一个标签分组".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(48):
                    return "移到前一个标签分组".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(46):
                    return "新建水平标签纷纷".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(47):
                    return "新建垂直标签纷纷".L10N();
                // Ids 89 and 92 add a panel and a document, 90, 93 and 104 remove a panel, a
                // document and an item, and 105 is Clear.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(105):
                    return "清除".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(93):
                    return "移除文档".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(104):
                    return "移除项".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(90):
                    return "移除面板".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(28):
                    return "重命名".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(108):
                    return "重置自定义布局".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(103):
                    return "重置布局".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(23):
                    return "恢复项".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(7):
                    return "右边".L10N();
                // Id 0 shows the caption, 29 the caption image and 1 the control.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(0):
                    return "显示标题".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(29):
                    return "显示标题图片".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(1):
                    return "显示控件".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(11):
                    return "显示自定义窗体".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(30):
                    return "分组样式".L10N();
                // Ids 31 to 34 are group style values: 31 no border, 32 group, 33 group box, 34
                // tabbed. 30 is the caption of that style choice.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(32):
                    return "分组".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(33):
                    return "分组框".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(31):
                    return "无边框".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(34):
                    return "选项卡式".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(8):
                    return "上边".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(35):
                    return "取消分组".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(27):
                    return "垂直".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(41):
                    return "垂直对齐方式".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(43):
                    return "垂直向下对齐".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(44):
                    return "垂直居中对齐".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(45):
                    return "垂直分散对齐".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(42):
                    return "垂直向上对齐".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(67):
                    return "分组".L10N();
                // Id 113 returns (没选择任何项) with its parentheses included. 111 is the
                // choose-an-action prompt ending in a colon, and 110 adds a new control.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(113):
                    return "(没选择任何项)".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(111):
                    return "选择一个行为:".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(110):
                    return "添加新控件".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(123):
                    return "重置布局".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(112):
                    return "显示自定义面板".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(61):
                    return "{0}".L10N();
                // Ids 52 to 54 read customize, hidden items and layout tree. 53 shares 隐藏项 with
                // 22.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(52):
                    return "自定义".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(53):
                    return "隐藏项".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(54):
                    return "布局树".L10N();
                // Ids 114 to 117 are click-here hints for editing the caption, deleting the
                // selected item, changing the item type and creating a new item.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(116):
                    return "单击此处想改项的类型".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(117):
                    return "单击此处来创建新项".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(115):
                    return "单击此处删除选中的项".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(114):
                    return "单击此处编辑项的标题".L10N();
                // Id 62 holds two slots in order, so values A and B give A-[B]. Swapping {0} and
                // {1} in a translation would swap which value sits inside the brackets.
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(62):
                    return "{0}-[{1}]".L10N();
                // Id 78 toggles the pin state. 51 mixes the English word Pin with 选项卡 (tab).
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(78):
                    return "切换引脚状态".L10N();
                case (DevExpress.Xpf.Docking.Base.DockingStringId)(51):
                    return "Pin 选项卡".L10N();
                // Any id without a case, for example 132 or a negative number cast to the enum,
                // returns the base localizer's string. The base therefore stays the fallback for
                // untranslated ids.
                default:
                    return base.GetLocalizedString(id);
            }
        
        }


    }
}
