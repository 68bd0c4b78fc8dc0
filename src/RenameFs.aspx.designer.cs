public partial class RenameFs
{
    protected global::System.Web.UI.WebControls.Literal title;
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
