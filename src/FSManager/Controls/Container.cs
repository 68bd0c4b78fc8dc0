/*
 * Declares four Control subclasses with no members of their own. Each uses Control's default
 * rendering, which writes only its child controls.
 */
using System.Web.UI;

namespace FSManager.Controls
{
    /// <summary>
    /// 页面区块容器：输出其包含的内容
    /// </summary>
    public class Container : Control
    {
    }

    public class PagePart : Control
    {
    }

    public class FSOprSupport_2 : Control
    {
    }

    public class FSOprSupport_2_ForKeyboardEvents : Control
    {
    }
}
