/*
 * Shows a browser alert on an ordinary page by writing an inline script into the current response,
 * then either goes back one history step or navigates to a given URL.
 */
using System;
using System.Web;

namespace FSManager.Components.Utility
{
	/// <summary>
	/// js执行（普通页面，与AjaxJsHelper对应）。
	/// </summary>
	public class JsHelper
	{
		/// <summary>
		/// 输出警告窗口,执行"返回上一页"
		/// </summary>
		public static void Alert_Back(String s)
		{
			// Double quotes in the message become ‘ before the text is escaped for a JavaScript
			// string literal. The message therefore sits inside the alert's double-quoted argument
			// without ending it early.
			s = HttpUtility.JavaScriptStringEncode(s.Replace("\"", "‘"));
			HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"" + s + "\");window.history.go(-1);</script>");
		}

		/// <summary>
		/// 输出警告窗口,执行转向指定ＵＲＬ
		/// </summary>
		public static void Alert_Redirect(String s, String targetUrl)
		{
			s = HttpUtility.JavaScriptStringEncode(s.Replace("\"", "‘"));
			HttpContext.Current.Response.Write("<script type=\"text/javascript\">alert(\"" + s + "\");window.location.href=\"" + HttpUtility.JavaScriptStringEncode(targetUrl) + "\";</script>");
		}
	}
}
