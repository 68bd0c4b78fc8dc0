/*
 * Fixed theme name and site-root paths for the default theme's style sheets, images and action
 * icons. Each path ends in a slash so a file name can be appended.
 */
namespace FSManager.Components.Config
{
    public class ThemeConfig
    {
        public const string CurrentTheme = "Default";
        public const string CurrentTheme_StyleSheet_AppFolder = "/App_Themes/Default/Css/";
        public const string CurrentTheme_Images_AppFolder = "/App_Themes/Default/Images/";
        public const string CurrentTheme_FunctionImages_AppFolder = "/App_Themes/Default/Images/Functions/";

    }
}
