/*
 * Static builders of HTML fragments for pages: a script include, the common stylesheet link, the
 * markup for two hint popups, and the script include for those popups. They hold no state;
 * GetCommonStylesheetsMustbeLoaded alone reads the current request, to pick its link path, and
 * BasePage inserts its output into each page head.
 */
using System;
using System.Web;
using System.Text;

using FSManager.Components.Utility;

namespace FSManager.Components.WebComponents
{
    public class BasePageHelper
    {
        private const string HintImageUrl = "/ControlResource/Images";

        /// <summary>
        /// 通用方法，已使用
        /// 已经继续到Core.Js
        /// 获取页面中必须的的Js脚本文件
        /// </summary>
        /// <returns></returns>
        public static string GetCommonJsMustbeLoaded()
        {
            StringBuilder sb = new StringBuilder();
            // The leading blank line keeps the tag off the line of whatever precedes it in the
            // head.
            sb.AppendLine();
            sb.AppendLine("<script language=\"javascript\" src=\"/Js/ResizeWindow.js\" type=\"text/javascript\" ></script>");

            return sb.ToString();
        }

        /// <summary>
        /// 通用方法
        /// 获取页面中必须的的层叠样式表
        /// </summary>
        /// <returns></returns>
        public static string GetCommonStylesheetsMustbeLoaded()
        {
            StringBuilder sb = new StringBuilder();

            ContextHelper context = new ContextHelper();
            string strURL = context.Context.Request.Url.ToString().ToLower();

            // Both hrefs are relative: a page at /fs/list.aspx resolves App_Themes/... to
            // /fs/App_Themes/Default/Css/common.css, and a page under /fs/upload2/ reaches the
            // same file through ../. The test matches these folder names anywhere in the
            // lower-cased URL.
            if ((strURL.IndexOf("/fs/upload2/") != -1)
                || (strURL.IndexOf("/fs/upload3/") != -1))
            {
                sb.AppendLine();
                sb.AppendLine("<link href=\"../App_Themes/Default/Css/common.css\" type=\"text/css\" rel=\"Stylesheet\" />");
            }
            else
            {
                sb.AppendLine();
                sb.AppendLine("<link href=\"App_Themes/Default/Css/common.css\" type=\"text/css\" rel=\"Stylesheet\" />");
            }

            return sb.ToString();
        }

        /// <summary>
        /// 提示层部分的HTML代码
        /// </summary>
        /// <returns></returns>
        public static string GetHintHtmlSegment()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<!--提示层部分开始-->");
            // Two hidden, absolutely positioned popups are built, an up and a down variant
            // differing only in ids and background images; each has a message span, hintinfoup or
            // hintinfodown, and an iframe layered at z-index 100 beneath the 501 content box.
            sb.Append("<span id=\"hintdivup\" style=\"display:none; position:absolute;z-index:500;\">\r\n");
            sb.Append("<div style=\"position:absolute; visibility: visible; width: 271px;z-index:501;\">\r\n");
            sb.Append("<p style='margin:0px;'><img src=\"/ControlResource/Images/commandbg.gif\" /></p>\r\n");
            sb.Append("<div class=\"messagetext\" style='text-align:left;'><img src=\"/ControlResource/Images/dot.gif\" hspace='3'/><span id=\"hintinfoup\" ></span></div>\r\n");
            sb.Append("<p style='margin:0px;'><img src=\"/ControlResource/Images/commandbg2.gif\" /></p>\r\n");
            sb.Append("</div>\r\n");
            sb.Append("<iframe id=\"hintiframeup\" style=\"position:absolute;z-index:100;width:266px;scrolling:no;\" frameborder=\"0\"></iframe>\r\n");
            sb.Append("</span>\r\n");

            sb.Append("<span id=\"hintdivdown\" style=\"display:none; position:absolute;z-index:500;\">\r\n");
            sb.Append("<div style=\"position:absolute; visibility: visible; width: 271px;z-index:501;\">\r\n");
            sb.Append("<p style='margin:0px;'><img src=\"/ControlResource/Images/commandbg3.gif\" /></p>\r\n");
            sb.Append("<div class=\"messagetext\" style='text-align:left;'><img src=\"/ControlResource/Images/dot.gif\" hspace='3' /><span id=\"hintinfodown\" ></span></div>\r\n");
            sb.Append("<p style='margin:0px;'><img src=\"/ControlResource/Images/commandbg4.gif\" /></p>\r\n");
            sb.Append("</div>\r\n");
            sb.Append("<iframe id=\"hintiframedown\" style=\"position:absolute;z-index:100;width:266px;scrolling:no;\" frameborder=\"0\"></iframe>\r\n");
            sb.Append("</span>\r\n");
            sb.Append("<!--提示层部分结束-->\r\n");

            return sb.ToString();
        }

        /// <summary>
        /// 提示层部分需要引用的Js文件
        /// </summary>
        /// <returns></returns>
        public static string GetHintScript()
        {
            // Root-relative path, so the include works from any folder depth, unlike the
            // stylesheet link.
            return "<script language=\"javascript\" src=\"/ControlResource/js/Common.js\" type=\"text/javascript\"></script>\n";
        }
    }
}
