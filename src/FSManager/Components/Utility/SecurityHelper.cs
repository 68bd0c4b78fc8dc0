/*
 * Input screening and encoding helpers. One set strips or detects a fixed group of characters, and
 * another checks file and directory names against a list of path characters. Encrypt routes by
 * CryptProvider to MD5 or SHA1 hashes or to DES, while Decrypt always runs DES, so only DES output
 * can be turned back into text. Encrypt_DES and Decrypt_DES each declare their own Key and IV
 * arrays, which must match for a round trip. AscEncode and AscDecode turn text into a digit string
 * and back through Asc and Chr.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Web;

namespace FSManager.Components.Utility
{
    /// <summary>
    /// 安全和加密
    /// </summary>
    public class SecurityHelper
    {
        /// <summary>
        /// Eight separator and wildcard characters. The name checks compare each character, as a
        /// one-character string, against this list.
        /// </summary>
        private static string[] InValidCharacterForFileSystem = new string[] { "\\", "/", ":", "*", "?", "<", ">", "|" };

        #region Input validation
        /// <summary>
        /// 过滤SQL注入字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string FiltrateSqlInjectionCharacters(string str)
        {
            // null becomes an empty string rather than null. For example, "a b'=1" becomes "ab1".
            // Unlike the two-argument overload, '-' is kept here.
            if (str != null)
            {
                str = str.Replace(" ", "");
                str = str.Replace("'", "");
                str = str.Replace("\"", "");
                str = str.Replace("*", "");
                str = str.Replace("%", "");
                str = str.Replace("=", "");
                str = str.Replace("+", "");
            }
            else
                str = string.Empty;
            return str;
        }

        /// <summary>
        /// 参数preclusiveChar是被排除过滤的字符
        /// </summary>
        /// <param name="str"></param>
        /// <param name="preclusiveChar"></param>
        /// <returns></returns>
        public static string FiltrateSqlInjectionCharacters(string str, string preclusiveChar)
        {
            if (str != null)
            {
                string[] Valuleisoperator = { " ", "'", "\"", "*", "%", "=", "+", "-" };
                for (int i = 0; i < Valuleisoperator.Length; i++)
                {
                    // An empty preclusiveChar filters all eight characters; otherwise the single
                    // entry equal to it is skipped. With "-", "1-2 = 3" becomes "1-23". A null or
                    // multi-character preclusiveChar matches no entry, so all eight characters are
                    // removed.
                    if (preclusiveChar=="" || Valuleisoperator[i]!=preclusiveChar)
                    {
                        str = str.Replace(Valuleisoperator[i], "");
                    }
                }
            }
            else
                str = string.Empty;
            return str;
        }

        /// <summary>
        /// 判断字符串中是否含有敏感字符
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static bool HasSqlInjectionCharacters(string str)
        {
            bool checkValue = false;
            if (str != null)
            {
                // Checks the same eight characters as the two-argument filter, '-' included. A
                // null or empty string returns false.
                if (str.IndexOf(" ") != -1 || str.IndexOf("'") != -1 || str.IndexOf("\"") != -1 || str.IndexOf("*") != -1 || str.IndexOf("%") != -1 || str.IndexOf("=") != -1 || str.IndexOf("+") != -1 || str.IndexOf("-") != -1)
                {
                    checkValue = true;
                }
            }
            return checkValue;
        }

        /// <summary>
        /// 判断是否是有效的文件名
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsValidFileName(string fileName)
        {
            // A null name fails. An empty name passes because the loop never runs. "a:b" fails on
            // ':'.
            bool checkValue = true;
            if (fileName != null)
            {
                for (int i = 0; i < fileName.Length; i++)
                {
                    if (Array.IndexOf(SecurityHelper.InValidCharacterForFileSystem, fileName[i].ToString()) != -1)
                    {
                        checkValue = false;
                        break;
                    }
                }
            }
            else
            {
                checkValue = false;
            }
            return checkValue;
        }
        /// <summary>
        /// 判断是否是有效的目录名
        /// </summary>
        /// <param name="directoryName"></param>
        /// <returns></returns>
        public static bool IsValidDirectoryName(string directoryName)
        {
            // Same check and same list as IsValidFileName, so the two always agree for the same
            // input.
            bool checkValue = true;
            if (directoryName != null)
            {
                for (int i = 0; i < directoryName.Length; i++)
                {
                    if (Array.IndexOf(SecurityHelper.InValidCharacterForFileSystem, directoryName[i].ToString()) != -1)
                    {
                        checkValue = false;
                        break;
                    }
                }
            }
            else
            {
                checkValue = false;
            }
            return checkValue;
        }
        #endregion

        #region Encrypt or Decrypt

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="cryptProvider"></param>
        /// <returns></returns>
        public static string Encrypt(string str, CryptProvider cryptProvider)
        {
            // null or "" returns "" without touching any provider. A CryptProvider value with no
            // case of its own falls through to DES.
            if (str != null && str != "")
            {
                switch (cryptProvider)
                {
                    // MD5 and SHA1 produce one-way hashes, so Decrypt cannot recover text from
                    // these two results.
                    case CryptProvider.MD5:
                        return Encrypt_MD5(str);
                    case CryptProvider.SHA1:
                        return Encrypt_SHA1(str);
                    case CryptProvider.DES:
                        return Encrypt_DES(str);
                    default:
                        return Encrypt_DES(str);
                }
            }
            return "";
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="str"></param>
        /// <param name="cryptProvider"></param>
        /// <returns></returns>
        public static string Decrypt(string str, CryptProvider cryptProvider)
        {
            if (str != null && str != "")
            {
                // Every provider value decrypts as DES, so passing MD5 or SHA1 here still treats
                // the input as DES ciphertext.
                switch (cryptProvider)
                {
                    case CryptProvider.DES:
                        return Decrypt_DES(str);
                    default:
                        return Decrypt_DES(str);
                }
            }
            return "";
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Decrypt(string str)
        {
            if (str != null && str != "")
            {
                return Decrypt_DES(str);
            }
            return "";
        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string Encrypt(string str)
        {
            if (str != null && str != "")
            {
                return Encrypt_DES(str);
            }
            return "";
        }

        /// <summary>
        /// 加密MD5
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Encrypt_MD5(string str)
        {
            if (str != null && str != "")
            {
                // Returns the MD5 digest as a 32-character uppercase hexadecimal string.
                return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(str, "md5");
            }
            return "";
        }

        /// <summary>
        /// 加密SHA1
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Encrypt_SHA1(string str)
        {
            if (str != null && str != "")
            {
                SHA1 sh = new SHA1CryptoServiceProvider();
                // The UTF-8 bytes are hashed. The 20-byte SHA-1 digest Base64-encodes to 28
                // characters.
                byte[] data = System.Text.Encoding.UTF8.GetBytes(str);
                byte[] result = sh.ComputeHash(data, 0, data.Length);
                return System.Convert.ToBase64String(result);
            }
            return "";
        }

        /// <summary>
        /// 加密DES
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Encrypt_DES(string str)
        {
            if (str != null && str != "")
            {
                // Decrypt_DES declares its own Key and IV arrays. Changing these without changing
                // those makes earlier ciphertext undecryptable.
                byte[] Key = { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
                byte[] IV = { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
                byte[] byData = System.Text.Encoding.UTF8.GetBytes(str);
                ///声明缓冲区
                using (MemoryStream Memory = new MemoryStream())
                ///声明加密提供
                using (DESCryptoServiceProvider DES = new DESCryptoServiceProvider())
                //声明加密流
                using (CryptoStream Encryptor = new CryptoStream(Memory, DES.CreateEncryptor(Key, IV), CryptoStreamMode.Write))
                {
                    Encryptor.Write(byData, 0, byData.Length);
                    // FlushFinalBlock pads and writes the last block, and reading Memory before it
                    // would miss that block. Output is padded to a multiple of 8 bytes: a 5-byte
                    // input gives 8 bytes (12 Base64 characters), and an 8-byte input gives 16
                    // bytes (24 characters).
                    Encryptor.FlushFinalBlock();
                    // GetBuffer returns the stream's whole internal array, which can be longer
                    // than the data; hence the explicit Memory.Length bound.
                    byte[] Date = Memory.GetBuffer();
                    return Convert.ToBase64String(Date, 0, (int)Memory.Length);
                }
            }
            return "";
        }

        /// <summary>
        /// 解密DES
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static string Decrypt_DES(string str)
        {
            if (str != null && str != "")
            {
                byte[] Key = { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
                byte[] IV = { 0x01, 0x23, 0x45, 0x67, 0x89, 0xAB, 0xCD, 0xEF };
                //声明一个数组缓存池
                byte[] byData = Convert.FromBase64String(str);
                ///声明缓冲区
                using (MemoryStream memory = new MemoryStream(byData, 0, byData.Length))
                ///声明加密提供
                using (DESCryptoServiceProvider DES = new DESCryptoServiceProvider())
                //声明加密流
                using (CryptoStream Decrptor = new CryptoStream(memory, DES.CreateDecryptor(Key, IV), CryptoStreamMode.Read))
                using (System.IO.StreamReader dataReader = new System.IO.StreamReader(Decrptor))
                {
                    // StreamReader decodes as UTF-8 by default, matching the UTF-8 bytes
                    // Encrypt_DES encrypted. Data produced with other key bytes or damaged in
                    // transit typically fails the padding check and throws CryptographicException.
                    return dataReader.ReadToEnd();
                }
            }
            return "";

        }
        #endregion

        #region ASC加密解密
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string AscEncode(string str)
        {
            // The 100-character limit applies to the plain text here, but to the encoded text in
            // AscDecode.
            if (str.Length<0 || str.Length>100)
            {
                throw new Exception("The argument str is invalid.");
            }
            
            System.Text.StringBuilder sbOutput = new StringBuilder();

            for (int i = 0; i < str.Length; i++)
            {
                string asiNum = string.Empty;
                // Each character becomes its ASCII code plus 19, which lies between 19 and 146, so
                // one leading zero always yields three digits: 'A' (65) gives 84, written as
                // "084". Encoding.ASCII turns non-ASCII characters into '?', so they decode as
                // '?'.
                int subValue = SecurityHelper.Asc(str.Substring(i, 1))+19;
                asiNum = subValue.ToString();
                if (subValue<100)
                {
                    asiNum = "0" + asiNum;
                }
                // A position digit follows the three code digits. Positions 1 to 9 give their own
                // digit and position 10 gives 0, so each of the first ten characters takes four
                // digits.
                int inType = i + 1;
                if (inType >= 10)
                {
                    inType = inType - 10;
                }
                asiNum = asiNum + inType.ToString();
                sbOutput.Append(asiNum);
            }
            // The header is the digit count of the length followed by the length itself. "AB"
            // encodes as "1" + "2" + "0841" + "0852" = "1208410852".
            return str.Length.ToString().Length.ToString() + str.Length + sbOutput.ToString();
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string AscDecode(string str)
        {
            if (str.Length < 0 || str.Length > 100)
            {
                throw new Exception("The argument str is invalid.");
            }
            string inClearValueList = string.Empty;
            // The first digit gives how many digits the character count takes. For "1208410852",
            // inNum is 1 and inCount is 2, and "08410852" remains after the header.
            int inNum = int.Parse(str.Substring(0, 1));
            int inCount = int.Parse(str.Substring(1, inNum));

            inClearValueList = str.Remove(0, inNum + 1);
            int inAscNum = inClearValueList.Length / 4;
            // The body must split into exactly inCount four-digit groups. "08410852" has 8 / 4 = 2
            // groups, matching the header.
            if (inAscNum!=inCount)
            {
                throw new Exception("The argument str has been destroyed.");
            }
            string[] strClearValueList = new string[inAscNum];

            for (int i = 0; i < strClearValueList.Length; i++)
			{
                string strItem=strClearValueList[i];
                // Only the first three digits of each group are used; the position digit is not
                // checked. "0841" gives "084", then "84", then 84 − 19 = 65, which is 'A'.
                strItem = inClearValueList.Substring(i * 4, 4).Substring(0, 3);
                if (strItem.StartsWith("0"))
                {
                    strItem = strItem.Remove(0, 1);
                }
                strItem = Chr(int.Parse(strItem) - 19).ToString();
                strClearValueList[i] = strItem;
			}
            return string.Concat(strClearValueList);
        }

        /// <summary>
        /// Only the first character is used. An empty string yields no byte at index 0 and throws.
        /// </summary>
        public static int Asc(string s)
        {
            return System.Text.Encoding.ASCII.GetBytes(s)[0];
        }

        /// <summary>
        /// Convert.ToChar throws OverflowException outside 0–65535, for example when a decoded
        /// group is below 19 and the subtraction goes negative.
        /// </summary>
        public static char Chr(int i)
        {
            return Convert.ToChar(i);
        }
        #endregion
    }
}
