using System;
using System.Text;

namespace AlvadexTool
{
    public static class Rand
    {
        const string Letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        const string Digits = "0123456789";

        static readonly Random random = new Random();

        /// <summary>
        /// A random string of len characters: letters and digits, or only digits when onlyNumber is true.
        /// </summary>
        public static string GetRandString(int len, bool onlyNumber)
        {
            string chars = onlyNumber ? Digits : Digits + Letters;
            StringBuilder sb = new StringBuilder(len);
            for (int i = 0; i < len; i++)
            {
                sb.Append(chars[random.Next(chars.Length)]);
            }
            return sb.ToString();
        }
    }
}
