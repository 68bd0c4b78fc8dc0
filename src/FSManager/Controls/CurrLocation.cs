/*
 * Renders a div of class currLocation. The div holds the HTML-encoded InnerText followed by any
 * child controls.
 */
using System;
using System.Web;
using System.Web.UI;

namespace FSManager.Controls
{
    /// <summary>
    /// 当前位置
    /// </summary>
    public class CurrLocation : Control
    {
        public string InnerText
        {
            // InnerText is kept in ViewState, so it survives postbacks. If it was never set it
            // reads as null, which adds nothing to the text written in Render.
            get { return (string)ViewState["InnerText"]; }
            set { ViewState["InnerText"] = value; }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // Encoding the text keeps markup in InnerText from being interpreted. Child controls
            // are rendered after the text and inside the same div.
            writer.Write("<div class=\"currLocation\">" + HttpUtility.HtmlEncode(InnerText));
            RenderChildren(writer);
            writer.Write("</div>");
        }
    }
}
