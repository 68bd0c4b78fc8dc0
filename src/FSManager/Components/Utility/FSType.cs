using System.Web;
using System.IO;
using FSManager.Components.Enums;

namespace FSManager.Components.Utility
{
    /// <summary>
    /// 文件系统对象类型：文件或文件夹
    /// </summary>
    public enum FSType
    {
        /// <summary>
        /// 文件
        /// </summary>
        File = 0,
        /// <summary>
        /// 文件夹
        /// </summary>
        Directory = 1
    }
}
