namespace MySpace.Sys.Web.VfyCode
{
    public partial class VfyCodeForRefreshSpace
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
