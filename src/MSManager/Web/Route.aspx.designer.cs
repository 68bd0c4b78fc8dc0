namespace MSManager.Web
{
    public partial class Route
    {
        protected global::System.Web.UI.WebControls.Literal title;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
