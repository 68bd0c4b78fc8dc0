namespace MSManager.Web
{
    public partial class SpaceInfo
    {
        protected global::System.Web.UI.WebControls.Literal title;
        protected global::System.Web.UI.WebControls.Literal literal1;
        protected global::System.Web.UI.WebControls.Literal literalSpaceCapacity;
        protected global::System.Web.UI.WebControls.Literal literalSpaceUsedInfo;
        protected global::System.Web.UI.WebControls.Literal literalSpaceRemanent;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txtFileName;
        protected global::System.Web.UI.WebControls.TextBox TextBox1;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
    }
}
