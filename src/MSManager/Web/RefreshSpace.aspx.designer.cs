namespace MSManager.Web
{
    public partial class RefreshSpace
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.WebControls.Literal title;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::FSManager.Controls.NavBar NavBar1;
        protected global::FSManager.Controls.CurrLocation CurrLocation1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::FSManager.Controls.PagePart pagePart1;
        protected global::System.Web.UI.WebControls.Button btnRefresh;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.WebControls.TextBox txtVfyCode;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.Label lblRefreshInfo;
        protected global::System.Web.UI.UpdateProgress UpdateProgress2;
    }
}
