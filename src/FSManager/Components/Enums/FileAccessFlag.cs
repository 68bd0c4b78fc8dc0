/*
 * Two access flags numbered 1 and 2; default zero names neither.
 */
namespace FSManager.Components.Enums
{
    public enum FileAccessFlag
    {
        启用网络访问 = 1,
        关闭网络访问 = 2
    }
}
