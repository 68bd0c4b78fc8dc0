public partial class Upload
{
    protected global::System.Web.UI.WebControls.Literal title;
    protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
    protected global::FSManager.Controls.NavBar NavBar1;
    protected global::FSManager.Controls.CurrLocation CurrLocation1;
    protected global::FSManager.Controls.Container Container1;
    protected global::System.Web.UI.WebControls.Literal literal1;
    protected global::System.Web.UI.WebControls.Literal literalSpaceCapacity;
    protected global::System.Web.UI.WebControls.Literal literalSpaceUsedInfo;
    protected global::System.Web.UI.WebControls.Literal literalSpaceRemanent;
    protected global::System.Web.UI.WebControls.Literal literalNote;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divShowUpload;
    protected global::FSManager.Controls.PagePart pagePart1;
    protected global::System.Web.UI.WebControls.Button btnUpload;
    protected global::System.Web.UI.WebControls.Label lblResult;
    protected global::FSManager.Controls.PagePart pagePart2;
    protected global::FSManager.Controls.PagePart pagePart3;
    protected global::System.Web.UI.WebControls.Literal literalForBigFileUploadByWeb;
}
