/*
 * Image endpoint that draws a fresh random four-digit code as a PNG and stores the same code in
 * session under sessionKey, where another request can compare it. Each load replaces the previous
 * code.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MySpace.Sys.Web.VfyCode
{
    public partial class VfyCodeForRefreshSpace : System.Web.UI.Page
    {
        private string sessionKey = "MYSPACE_VFYCODE_FOR_REFRESHSPACE";
        private string vfyCode = "";
        private void Page_Load(object sender, System.EventArgs e)
        {

            
            byte[] randomBytes = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(randomBytes);
            }
            // The remainder runs from 0 to 7999, so codes run from 1000 to 8999 and always have
            // four digits.
            int code = 1000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 8000);
            // The code is stored before drawing, so the session holds exactly the digits shown.
            Session[sessionKey] = code.ToString();
            
            vfyCode = Session[sessionKey].ToString();
            //画图 
            using (System.Drawing.Bitmap oBmp = new System.Drawing.Bitmap(42, 16))
            using (System.Drawing.Graphics oGraphic = System.Drawing.Graphics.FromImage(oBmp))
            using (System.Drawing.Font oFont = new System.Drawing.Font("Arial", 12))
            using (System.Drawing.SolidBrush oBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Black))
            using (System.IO.MemoryStream oStream = new System.IO.MemoryStream())
            {
                oGraphic.Clear(System.Drawing.Color.White); // 清除画面，填充背景  
                oGraphic.DrawString(vfyCode, oFont, oBrush, 0, 0);
                oBmp.Save(oStream, System.Drawing.Imaging.ImageFormat.Png);

                // Clears any buffered page output so the response carries only the PNG bytes;
                // Response.End then stops further page processing.
                Response.ClearContent();
                Response.ContentType = "image/png";
                Response.BinaryWrite(oStream.ToArray());
                Response.End();
            }
        }
    }
}
