/*
 * Gives space settings: the home folder path, returned unchanged, and the ten-million object limit
 * at which Helper's size walk gives -1.
 */
namespace FSManager.Components.Config
{
    /// <summary>
    /// 网盘相关设置
    /// </summary>
    public class SpaceConfig
    {
        /// <summary>
        /// 获取会员的空间目录物理路径
        /// </summary>
        public static string GetUserSpaceWWWROOTDir(string userHomeDir)
        {
             
            string dir =userHomeDir;
            return dir;
        }

        public static long GetMaxFSObjCountForFileManageOnline()
        {
            return 10000000;
        }
    }
}
