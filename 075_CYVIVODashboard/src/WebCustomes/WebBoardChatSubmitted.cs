using System;
using System.ComponentModel;
using CYVIVO.Common;
using CYVIVO.Domain;

namespace CYVIVO.Dashboard.WebCustomes
{
    [DisplayName("看板保存前自动添加首页信息")]
    [Description("看板保存前自动添加首页信息")]
    public class WebBoardChatSubmitted : OnSubmitting<WebBoardChart>
    {
        /// <summary>
        /// Runs before a chart is submitted, and acts only on the insert of a chart named "HOME".
        /// </summary>
        protected override void Invoke(WebBoardChart entity, EntitySubmittingEventArgs e)
        {
            if (e.Action == SubmitAction.Insert && entity.Name == "HOME") {

                entity.Description = "首页".L10N();

            }
        }
    }
}
