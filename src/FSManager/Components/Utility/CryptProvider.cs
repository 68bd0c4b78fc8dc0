using System.Security.Cryptography;
namespace FSManager.Components.Utility
{
    /// <summary>
    /// 加密服务提供商
    /// </summary>
    public enum CryptProvider
    {
        /// <summary>
        /// MD5
        /// </summary>
        MD5,
        /// <summary>
        /// SHA1
        /// </summary>
        SHA1,
        /// <summary>
        /// DES
        /// </summary>
        DES
    }
}
