using System;
using System.Web.UI;

namespace FSManager.Components.Utility
{
	/// <summary>
	/// js执行。
	/// </summary>
	public class AjaxJsHelper
	{
		/// <summary>
		/// 输出警告窗口
		/// </summary>
		/// <param name="ctrl">ajax控件，如ScriptManager</param>
		/// <param name="s">警告信息</param>
		public static void Alert(Control ctrl,String s)
		{
			// Double quotes are replaced because the message goes inside a JavaScript string that
			// uses double quotes; the rest is escaped for that string. Each script gets its own key.
			s = System.Web.HttpUtility.JavaScriptStringEncode(s.Replace("\"", "‘"));
			ScriptManager.RegisterStartupScript(ctrl,ctrl.GetType(),Guid.NewGuid().ToString(),"alert(\""+s+"\")", true);
		}
		
		/// <summary>
		/// 输出警告窗口,执行"返回上一页"
		/// </summary>
		/// <param name="ctrl">ajax控件，如ScriptManager</param>
		/// <param name="s">警告信息</param>
		public static void Alert_Back(Control ctrl, String s)
		{
			s = System.Web.HttpUtility.JavaScriptStringEncode(s.Replace("\"", "‘"));
			ScriptManager.RegisterStartupScript(ctrl,ctrl.GetType(),Guid.NewGuid().ToString(),"alert(\""+s
			                                    +"\");window.history.go(-1);", true);
		}
		
		/// <summary>
		/// 输出警告窗口,执行"窗口关闭"
		/// </summary>
		/// <param name="ctrl">ajax控件，如ScriptManager</param>
		public static void Alert_Close(Control ctrl, String s)
		{
			s = System.Web.HttpUtility.JavaScriptStringEncode(s.Replace("\"", "‘"));
			ScriptManager.RegisterStartupScript(ctrl,ctrl.GetType(),Guid.NewGuid().ToString(),"alert(\""+s+"\");window.close();", true);
		}
		
		/// <summary>
		/// 输出警告窗口,执行转向指定ＵＲＬ
		/// </summary>
		/// <param name="ctrl">ajax控件，如ScriptManager</param>
		public static void Alert_Redirect(Control ctrl, String s, String targetUrl)
		{
			s = System.Web.HttpUtility.JavaScriptStringEncode(s.Replace("\"", "‘"));
			// targetUrl is escaped for the script string too.
			ScriptManager.RegisterStartupScript(ctrl, ctrl.GetType(),Guid.NewGuid().ToString()
			                                    ,"alert(\""+s
			                                    +"\");window.location.href=\""
			                                    +System.Web.HttpUtility.JavaScriptStringEncode(targetUrl)
			                                    +"\";", true
			                                   );
		}

        public static void Alert_Back(string p)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public static void Redirect_ParentWindow(Control ctrl, String targetUrl)
        { 
        }

        public static void Redirect_TopWindow(Control ctrl, String targetUrl)
        { 
        }

        public static void Redirect_ThisWindow(Control ctrl, String targetUrl)
        { 
        }
	}
}
