using System.Web;

namespace FSManager.Components.Enums
{
    /// <summary>
    /// 枚举类型：文件系统对象的类型
    /// </summary>
    public enum FsType
    {
        /// <summary>
        /// 文件
        /// </summary>
        File = 0,
        /// <summary>
        /// 目录
        /// </summary>
        Directory = 1
    }
}
