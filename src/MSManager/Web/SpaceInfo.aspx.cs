/*
 * Shows the user's capacity, used size and remaining size as a percentage bar. It also turns a
 * file-name search into a navigation of the parent window to the file list. Page_Load sets subPath
 * and spaceCapacity before btnSearch_Click runs, and the click handler uses that subPath.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using FSManager.Components;
using FSManager.Components.WebComponents;

namespace MSManager.Web
{
    public partial class SpaceInfo : BasePage
    {
        public double spaceCapacity;
        public string subPath;

        protected void Page_Load(object sender, EventArgs e)
        {
            subPath = Request.QueryString["SubPath"];
            subPath = (subPath == null) ? string.Empty : subPath;

            // Capacity is looked up once and kept in ViewState, so postbacks such as the search
            // click read it back instead of querying again.
            if (!this.Page.IsPostBack)
            {
                spaceCapacity = FSManager.Components.User.GetUserSpaceCapacity(userID);
                this.ViewState["SpaceCapacity"] = spaceCapacity;
            }
            else
            {
                spaceCapacity = (double)this.ViewState["SpaceCapacity"];
            }

            // A used size of -1 means it could not be counted. The bar then shows a failure cell,
            // used and remaining read as unknown, and the capacity text is not set.
            if (spaceUsed == -1)
            {
                this.literal1.Text = "<td style='border:solid 1px #ffffff;text-align:center;'>统计失败...</td>";
                this.literalSpaceUsedInfo.Text = "未知";
                this.literalSpaceRemanent.Text = "未知";

                return;
            }

            // The ratio picks one of three layouts. With 300 of 1000 the ratio is 0.3: a green
            // cell 30% wide, with the label in the 70% cell beside it. At 0.8 the label sits
            // inside the green cell. At 1 or more, and for the Infinity or NaN a zero capacity
            // produces, the bar is one cell.
            float usedRate = Convert.ToSingle(Convert.ToDouble(spaceUsed) / Convert.ToDouble(spaceCapacity));
            float completementaryRate = 1 - usedRate;

            if (usedRate < 0.5)
            {
                this.literal1.Text = "<td style='border:solid 1px #ffffff;background-color:#c7e091;' width='" + 
                    usedRate.ToString("p") + "'></td><td width='" + completementaryRate.ToString("p") + 
                    "' align='left'>" + usedRate.ToString("p") +"</td>";
            }
            else if (usedRate >= 0.5 && usedRate < 1)
            {
                this.literal1.Text = "<td style='border:solid 1px #ffffff;background-color:#c7e091;text-align:center;' width='" + 
                    usedRate.ToString("p") + "'>" + usedRate.ToString("p") + "</td><td width='" + completementaryRate.ToString("p") + "'></td>";
            }
            else
            {
                this.literal1.Text = "<td style='border:solid 1px #ffffff;background-color:#c7e091;text-align:center;' width='" + 
                    usedRate.ToString("p") + "'>" + usedRate.ToString("p") + "</td>";
            }

            this.literalSpaceCapacity.Text = Format.FormatFileLength(spaceCapacity);
            this.literalSpaceRemanent.Text = Format.FormatFileLength(spaceCapacity-spaceUsed);
            this.literalSpaceUsedInfo.Text = Format.FormatFileLength(spaceUsed);


        }

        public void btnSearch_Click(object sender, EventArgs e)
        {
            //1.获取关键字
            string keyWords = this.txtFileName.Text.Trim();
            //2.过滤关键字中的字符
            keyWords = FSManager.Components.Utility.SecurityHelper.FiltrateSqlInjectionCharacters(keyWords);
            // The keyword is HTML-encoded after the injection filter, then URL-encoded in the
            // script so it survives as a query parameter.
            keyWords = FSManager.Components.Utility.StringHelper.HtmlEncode(keyWords);

            Response.Write("<script>window.parent.location.href='Default.aspx?SubPath=" + Server.UrlEncode(subPath) + "&KeyWords=" +
                Server.UrlEncode(keyWords) + "';</script>");
        }
    }
}
