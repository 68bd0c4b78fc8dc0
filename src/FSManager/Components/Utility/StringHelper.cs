/*
 * Static string helpers for web pages: escaping text for HTML display and mapping it back,
 * truncating by character count or by a width where wide characters count double, wrapping text in
 * styled spans, character-class tests, random code strings, and small split and trim helpers. The
 * methods share no state and each works only on its arguments. Most string-returning methods turn
 * a null input into an empty string, while GetStrLength, GetLetterLenght and
 * ConvertDateTimeToUniqueID throw on null. TheParameterIsInt32 builds on IsDigit, and HtmlDecode
 * maps back the entities and <br> tags that HtmlEncode produces.
 */
using System;

namespace FSManager.Components.Utility
{
    public class StringHelper
    {
        /// <summary>
        /// 过滤字符串中的Html标记
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string HtmlEncode(string str)
        {
            // Order matters here: angle brackets are escaped first, so the <br> tags inserted for
            // newlines further down survive as markup instead of becoming &lt;br&gt;.
            if (str != null)
            {
                str = str.Replace("<", "&lt;");
                str = str.Replace(">", "&gt;");
                // Carriage returns are dropped before newlines are converted, so a Windows line
                // break \r\n yields a single <br>.
                str = str.Replace("\r", "");
                str = str.Replace("\n", "<br>");
                str = str.Replace("\'", "&#39;");
                str = str.Replace("\"", "&quot;");
                // Each space becomes its own &nbsp; so runs of spaces keep their width in the
                // browser; a tab becomes three of them.
                str = str.Replace(" ", "&nbsp;");
                str = str.Replace("\t", "&nbsp;&nbsp;&nbsp;");
            }
            else
            {
                str = string.Empty;
            }

            return str;
        }

        /// <summary>
        /// 还原过滤后的字符串
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string HtmlDecode(string str)
        {
            if (str != null)
            {
                str = str.Replace("&lt;", "<");
                str = str.Replace("&gt;", ">");
                // <br> turns back into \n only; the \r removed by HtmlEncode is not restored, so
                // decoded text has bare newlines.
                str = str.Replace("<br>", "\n");
                str = str.Replace("&#39;", "\'");
                str = str.Replace("&quot;", "\"");
                // The three-entity sequence is matched before the single entity so that a tab
                // written by HtmlEncode comes back as a tab rather than three spaces.
                str = str.Replace("&nbsp;&nbsp;&nbsp;", "\t");
                str = str.Replace("&nbsp;", " ");
            }
            else
            {
                str = string.Empty;
            }

            return str;
        }

        /// <summary>
        /// 使用省略号取代字符串的指定长度后面的字符
        /// </summary>
        /// <param name="str">源字符串</param>
        /// <param name="colNum">指定长度</param>
        /// <returns></returns>
        public static string ShortWords(string str, int colNum)
        {
            if (str != null)
            {
                // Zero is accepted and cuts any non-empty string down to just "..."; only negative
                // values throw.
                if (colNum < 0)
                {
                    throw new System.Exception("The argument colNum must positive integer!");
                }
                // Length counts UTF-16 chars with no width weighting; ("abcdef", 3) gives
                // "abc...", a string of exactly colNum chars comes back unchanged, and the
                // ellipsis makes a cut result colNum + 3 chars long.
                if (str.Length > colNum)
                {
                    str = str.Substring(0, colNum) + "...";
                }
            }
            else
            {
                str = string.Empty;
            }
            return str;
        }

        /// <summary>
        /// 截取指定长度的字符串（按中文2个，英文1个计数）
        /// </summary>
        /// <param name="str">源字符串</param>
        /// <param name="length">指定长度</param>
        /// <returns></returns>
        public static string CutString(string str, int length)
        {
            if (str != null)
            {
                if (length <= 0)
                {
                    throw new System.Exception("The argument length can't be zero or negative!");
                }
                // iCount is the running display width and subIndex the number of chars already
                // accepted, so subIndex is the cut position when the width first exceeds length.
                int iCount = 0;
                int subIndex = 0;
                foreach (char tempChar in str)
                {
                    // Any char above 127 counts as 2, including Latin-1 letters such as é;
                    // GetStrLength uses 255 as its threshold, so the two measures differ for chars
                    // 128 to 255.
                    if (tempChar > 127) //判断是否为全角
                    {
                        iCount = iCount + 2;
                    }
                    else
                    {
                        iCount = iCount + 1;
                    }

                    // Example with length 4 on "ab中文": widths run 1, 2, 4, 6, the fourth char
                    // passes 4 while subIndex is 3, giving "ab中...". A string whose total width
                    // never exceeds length is returned whole, with no ellipsis.
                    if (iCount > length)
                    {
                        str = str.Substring(0, subIndex) + "...";
                        break;
                    }
                    ++subIndex;
                }
            }
            else
            {
                str = string.Empty;
            }

            return str;
        }

        /// <summary>
        /// 为字符串加上颜色HTML标记
        /// </summary>
        /// <param name="str"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        public static string ColorStr(string str, string color)
        {
            // An empty or null str returns empty before color is checked, so a missing color only
            // throws when there is text to wrap.
            if (!string.IsNullOrEmpty(str))
            {
                if (color == null || color == "")
                {
                    throw new System.Exception("The argument color can't be null or empty!");
                }
                // color goes into the style attribute as given; ("Hi", "red") gives <span
                // style="color:red;">Hi</span>.
                str = "<span style=\"color:" + color + ";\">" + str + "</span>";
            }
            else
            {
                str = string.Empty;
            }

            return str;
        }

        /// <summary>
        /// 为字符串加粗
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string BoldStr(string str)
        {
            // Empty or null input gives an empty string rather than an empty bold span.
            if (!string.IsNullOrEmpty(str))
            {
                str = "<span style=\"font-weight:bold;\">" + str + "</span>";
            }
            else
            {
                str = string.Empty;
            }

            return str;
        }

        /// <summary>
        /// 判断一个字符串是否为数字
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsDigit(string str)
        {
            // flag starts true, so an empty string passes; char.IsDigit accepts any Unicode
            // decimal digit, not only 0 to 9.
            bool flag = true;
            if (str != null)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    if (!char.IsDigit(str[i]))
                    {
                        flag = false;
                        break;
                    }
                }
            }
            else
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 通过数字最大值判断一个字符串表示的数值是否超出Integer类型
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool TheParameterIsInt32(string str)
        {
            bool flag = true;
            if (str != null)
            {
                // IsDigit rejects signs, the length test rejects strings of 11 or more digits
                // without parsing, and int.TryParse catches 10-digit values above Int32.MaxValue:
                // "2147483647" passes, "2147483648" fails. An empty string passes IsDigit but
                // fails TryParse.
                if (!(IsDigit(str))
                    || str.Length > 10 || !int.TryParse(str, out int value))
                {
                    return false;
                }
            }
            else
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 判断一个字符串是否为全中文
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsChinese(string str)
        {
            // Every char must be above 255, so any text outside Latin-1, such as Cyrillic or kana,
            // also passes; an empty string returns true.
            bool flag = true;
            if (str != null)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    if (str[i] <= 255)
                    {
                        flag = false;
                        break;
                    }
                }
            }
            else
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 判断一个字符串是否为全字母
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsLetter(string str)
        {
            // char.IsLetter accepts Unicode letters, including CJK ideographs, so Chinese text
            // passes here too; an empty string returns true.
            bool flag = true;
            if (str != null)
            {
                for (int i = 0; i < str.Length; i++)
                {
                    if (!char.IsLetter(str[i]))
                    {
                        flag = false;
                        break;
                    }
                }
            }
            else
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// 判断一个字符串是否为空的Null
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNull(string str)
        {
            // Whitespace-only strings return false; this behaves exactly like IsNullOrEmpty below.
            if (str == "" || str == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 判断一个字符串是否为空的Null或Empty
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool IsNullOrEmpty(string str)
        {
            if (str == "" || str == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 得到字符串的长度（中文2个长度，英文一个长度）
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int GetStrLength(string str)
        {
            // Null throws instead of measuring as 0, unlike the empty-string case just below.
            if (str == null)
            {
                throw new System.Exception("The argument str can't be null!");
            }
            if (str == string.Empty)
            {
                return 0;
            }
            int tempLen = 0;
            for (int i = 0; i < str.Length; i++)
            {
                // Chars above 255 count 2, all others 1; "a中b" gives 1 + 2 + 1 = 4.
                if (str[i] > 255)
                {
                    tempLen = tempLen + 2;
                }
                else
                {
                    tempLen = tempLen + 1;
                }
            }

            return tempLen;
        }

        /// <summary>
        /// 得到字母字符串的长度
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int GetLetterLenght(string str)
        {
            if (str == null)
            {
                throw new System.Exception("The argument str can't be null!");
            }
            // Plain UTF-16 char count, with no double counting of wide chars.
            return str.Length;
        }

        /// <summary>
        /// 获得DateTime的字节表示
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string ConvertDateTimeToUniqueID(string str)
        {
            if (str == null || str == "")
            {
                throw new System.Exception("The argument str can't be null or empty!");
            }
            // Only hyphens, spaces and colons are removed, while other separators such as '/' or
            // '.' stay; "12-34 56:78" becomes "12345678".
            str = str.Replace("-", "");
            str = str.Replace(" ", "");
            str = str.Replace(":", "");

            return str;
        }

        /// <summary>
        /// 得到随机数字字符串
        /// </summary>
        /// <param name="numLength"></param>
        /// <returns></returns>
        public static string GetRandomNumStr(int numLength)
        {
            string str = string.Empty;
            // Each of numLength iterations appends one digit picked uniformly from the ten; zero
            // or negative numLength returns an empty string.
            string[] numstr = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
            Random r = new System.Random();

            for (int i = 0; i < numLength; i++)
            {
                str += numstr[r.Next(0, numstr.Length)];
            }

            return str;
        }

        /// <summary>
        /// 得到随机数字字符串
        /// </summary>
        /// <param name="numLength"></param>
        /// <returns></returns>
        public static string GetRandomNumStr(int numLength, int seed)
        {
            string str = string.Empty;
            string[] numstr = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

            // With a fixed seed the output repeats: the same seed and numLength give the same
            // string on each call.
            Random r = new System.Random(seed);

            for (int i = 0; i < numLength; i++)
            {
                str += numstr[r.Next(0, numstr.Length)];
            }

            return str;
        }

        /// <summary>
        /// 得到随机数字字符串
        /// </summary>
        /// <param name="numLength"></param>
        /// <param name="numArray"></param>
        /// <returns></returns>
        public static string GetRandomNumStr(int numLength, string[] numArray)
        {
            string str = string.Empty;
            // Elements are appended whole, so multi-char entries make the result longer than
            // numLength chars. A null array throws when its Length is read, and an empty array
            // throws on indexing because Next(0, 0) returns 0.
            string[] numstr = numArray;
            Random r = new System.Random();

            for (int i = 0; i < numLength; i++)
            {
                str += numstr[r.Next(0, numArray.Length)];
            }

            return str;
        }

        /// <summary>
        /// 得到随机字母数字字符串
        /// </summary>
        /// <param name="numLength"></param>
        /// <returns></returns>
        public static string GetRandomStr(int numLength)
        {
            string str = string.Empty;
            // 33 symbols: the ten digits and 23 lowercase letters, with i, l and o left out; no
            // uppercase letters appear.
            string[] numstr = new string[]
                { 
                    "0", "1", "2", "3", "4", "5", "6", "7", "8", "9",
                    "a", "b", "c", "d", "e", "f", "g", "h", "j", "k",
                    "m", "n", "p", "q", "r", "s", "t", "u", "v", "w", 
                    "x", "y", "z" 
                };
            Random r = new System.Random();

            for (int i = 0; i < numLength; i++)
            {
                str += numstr[r.Next(0, numstr.Length)];
            }

            return str;
        }

        /// <summary>
        /// 得到根据指定字符分隔后的右子字符串
        /// </summary>
        /// <param name="sourceString"></param>
        /// <param name="splitChar"></param>
        /// <returns></returns>
        public static string RightSplit(string sourceString, char splitChar)
        {
            if (string.IsNullOrEmpty(sourceString))
            {
                return string.Empty;
            }

            string targetString = string.Empty;
            string[] strArray = sourceString.Split(splitChar);
            if (strArray.Length > 0)
            {
                // Split yields at least one element: without the separator the whole string comes
                // back, a trailing separator gives an empty last part, and ("a.b.c", '.') returns
                // "c".
                targetString = strArray[strArray.Length - 1].ToString();
            }

            return targetString;
        }

        /// <summary>
        /// 得到根据指定字符分隔后的左子字符串
        /// </summary>
        /// <param name="sourceString"></param>
        /// <param name="splitChar"></param>
        /// <returns></returns>
        public static string LeftSplit(string sourceString, char splitChar)
        {
            if (string.IsNullOrEmpty(sourceString))
            {
                return string.Empty;
            }

            string targetString = string.Empty;
            string[] strArray = sourceString.Split(splitChar);
            if (strArray.Length > 0)
            {
                // The part before the first separator; ("a.b.c", '.') returns "a", and a leading
                // separator gives an empty string.
                targetString = strArray[0].ToString();
            }

            return targetString;
        }

        /// <summary>
        /// 移除最末尾的字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RemoveLastChar(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            // Drops one UTF-16 char, so a one-char string becomes empty.
            str = str.Substring(0, str.Length - 1);
            return str;
        }

        /// <summary>
        /// 移除第一个字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string RemoveFirstChar(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            // Same rule at the front: one UTF-16 char goes, and a single-char string becomes
            // empty.
            str = str.Remove(0, 1);
            return str;
        }

        /// <summary>
        /// 将字符串的首个字母转换为大写
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string UpperFirstChar(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            if (str.Length > 1)
            {
                // ToUpper with no culture argument uses the current culture; only the first char
                // changes, so "abc" becomes "Abc".
                str = str.Substring(0, 1).ToUpper() + str.Remove(0, 1);
            }
            else
            {
                str = str.ToUpper();
            }

            return str;
        }

        /// <summary>
        /// 将字符串的首个字母转换为小写
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string LowerFirstChar(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }

            if (str.Length > 1)
            {
                // Mirror of UpperFirstChar with current-culture ToLower; "ABC" becomes "aBC".
                str = str.Substring(0, 1).ToLower() + str.Remove(0, 1);
            }
            else
            {
                str = str.ToLower();
            }

            return str;
        }
    }
}
