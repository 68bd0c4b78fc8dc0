namespace MSManager.Web.Upload2
{
    public partial class Upload
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::FSManager.Controls.NavBar NavBar1;
        protected global::FSManager.Controls.CurrLocation CurrLocation1;
        protected global::System.Web.UI.WebControls.Literal literal1;
        protected global::System.Web.UI.WebControls.Literal literalSpaceCapacity;
        protected global::System.Web.UI.WebControls.Literal literalSpaceUsedInfo;
        protected global::System.Web.UI.WebControls.Literal literalSpaceRemanent;
        protected global::System.Web.UI.WebControls.Literal literalNote;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divShowUpload;
    }
}
