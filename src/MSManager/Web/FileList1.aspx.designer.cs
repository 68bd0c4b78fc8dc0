namespace MSManager.Web
{
    public partial class FileList1
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
        protected global::System.Web.UI.WebControls.Literal title;
        protected global::System.Web.UI.WebControls.Literal copyright;
        protected global::System.Web.UI.HtmlControls.HtmlForm aspnetForm;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::FSManager.Controls.NavBar NavBar1;
        protected global::FSManager.Controls.CurrLocation CurrLocation1;
        protected global::System.Web.UI.WebControls.ImageButton UpBtn;
        protected global::System.Web.UI.WebControls.ImageButton RefreshBtn;
        protected global::System.Web.UI.WebControls.ImageButton del;
        protected global::System.Web.UI.WebControls.ImageButton cut;
        protected global::System.Web.UI.WebControls.ImageButton copy;
        protected global::System.Web.UI.WebControls.ImageButton pas;
        protected global::System.Web.UI.WebControls.ImageButton upload;
        protected global::System.Web.UI.WebControls.Repeater myRepeater;
        protected global::System.Web.UI.WebControls.Label lblHidden;
        protected global::System.Web.UI.HtmlControls.HtmlTable tbFileFooter;
        protected global::System.Web.UI.WebControls.Label lblInfo;
        protected global::System.Web.UI.UpdatePanel UpdatePanel1;
        protected global::System.Web.UI.WebControls.DropDownList ddlFileTemplateList;
        protected global::System.Web.UI.WebControls.TextBox txtFileName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator3;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator1;
        protected global::System.Web.UI.WebControls.Button btnCreateNewFile;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary1;
        protected global::System.Web.UI.UpdateProgress UpdateProgress1;
        protected global::System.Web.UI.UpdatePanel UpdatePanel2;
        protected global::System.Web.UI.WebControls.TextBox txtNewDirName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator revUserPwd;
        protected global::System.Web.UI.WebControls.Button btnCreateNewDirectory;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary2;
        protected global::System.Web.UI.UpdateProgress UpdateProgress2;
        protected global::System.Web.UI.UpdatePanel UpdatePanel3;
        protected global::System.Web.UI.WebControls.TextBox txtFSName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
        protected global::System.Web.UI.WebControls.RegularExpressionValidator RegularExpressionValidator2;
        protected global::System.Web.UI.WebControls.Button btnRenameFS;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary3;
        protected global::System.Web.UI.UpdateProgress UpdateProgress3;
        protected global::System.Web.UI.UpdatePanel UpdatePanel_For_Zip;
        protected global::System.Web.UI.WebControls.TextBox txtZipFileName;
        protected global::System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator4;
        protected global::System.Web.UI.WebControls.Button btnZip;
        protected global::System.Web.UI.UpdateProgress UpdateProgress4;
        protected global::System.Web.UI.WebControls.ValidationSummary ValidationSummary4;
        protected global::System.Web.UI.UpdatePanel UpdatePanel_For_Unzip;
        protected global::System.Web.UI.WebControls.RadioButtonList rbnUnzipLocation;
        protected global::System.Web.UI.HtmlControls.HtmlTableRow panel_dirListForUnzip;
        protected global::System.Web.UI.WebControls.DropDownList ddlDirListForUnzip;
        protected global::System.Web.UI.WebControls.Button btnUnzip;
        protected global::System.Web.UI.UpdateProgress UpdateProgress5;
    }
}
