using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace AlvadexTool
{
    /// <summary>
    /// Shared helpers: server dates, local files under the data folder, file hashes, word filter,
    /// weighted random draws and the network check.
    /// </summary>
    public static class Util
    {
        // Date format of the server's date fields (the iso text of a date column) and of its
        // timestamp answer.
        private const string SERVER_DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        private static System.Random random = new System.Random();

        /// <summary>
        /// Parses a server date such as "2024-01-02 15:30:45". An empty or unreadable text gives
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime GetDateTime(string iso)
        {
            if (string.IsNullOrEmpty(iso))
            {
                return DateTime.MinValue;
            }
            DateTime result;
            if (DateTime.TryParseExact(iso.Trim(), SERVER_DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            if (DateTime.TryParse(iso, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            Debug.LogError("GetDateTime>> unreadable date: " + iso);
            return DateTime.MinValue;
        }

        /// <summary>
        /// JSON text of an object, for logging. Falls back to ToString when the object cannot be
        /// written as JSON.
        /// </summary>
        public static string JsonToString(object obj)
        {
            if (obj == null)
            {
                return "null";
            }
            try
            {
                return LitJson.JsonMapper.ToJson(obj);
            }
            catch (Exception)
            {
                return obj.ToString();
            }
        }

        /// <summary>
        /// The game's writable data folder (downloads, local records), ending with a slash, so
        /// callers append a file name directly.
        /// </summary>
        public static string GetDataPath()
        {
            return WithSlash(Application.persistentDataPath);
        }

        /// <summary>
        /// The app's own resource folder (streaming assets), ending with a slash.
        /// </summary>
        public static string GetAppResPath()
        {
            return WithSlash(Application.streamingAssetsPath);
        }

        private static string WithSlash(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            return path.TrimEnd('/', '\\') + "/";
        }

        /// <summary>
        /// Appends text as one line to dir/file, creating the folder and the file when missing.
        /// Each call adds one record.
        /// </summary>
        public static void WriteFile(string dir, string file, string text)
        {
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            string path = Path.Combine(dir ?? string.Empty, file);
            File.AppendAllText(path, text + "\n", new UTF8Encoding(false));
        }

        /// <summary>
        /// The lines of dir/file as strings, or null when the file does not exist or cannot be
        /// read.
        /// </summary>
        public static ArrayList LoadFile(string dir, string file)
        {
            string path = Path.Combine(dir ?? string.Empty, file);
            if (!File.Exists(path))
            {
                return null;
            }
            try
            {
                string[] lines = File.ReadAllLines(path, Encoding.UTF8);
                ArrayList list = new ArrayList();
                for (int i = 0; i < lines.Length; i++)
                {
                    list.Add(lines[i]);
                }
                return list;
            }
            catch (IOException e)
            {
                Debug.LogError("LoadFile>> " + path + ": " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// MD5 of a file's bytes as 32 lower-case hex digits; empty when the file cannot be read.
        /// </summary>
        public static string GetMd5file(string path)
        {
            try
            {
                using (FileStream stream = File.OpenRead(path))
                using (MD5 md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(stream);
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < hash.Length; i++)
                    {
                        sb.Append(hash[i].ToString("x2"));
                    }
                    return sb.ToString();
                }
            }
            catch (Exception e)
            {
                Debug.LogError("GetMd5file>> " + path + ": " + e.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks for the banned words in text. Returns true when at least one is found; result is
        /// the text with each found word replaced by mask, once per character. Words shorter than
        /// minLength are skipped; ignoreCase compares without case; stopAtFirst stops at the first
        /// word found.
        /// </summary>
        public static bool filter(string text, out string result, string[] words, int minLength, bool ignoreCase, bool stopAtFirst, string mask)
        {
            result = text;
            if (string.IsNullOrEmpty(text) || words == null)
            {
                return false;
            }
            StringComparison comparison = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            bool found = false;
            for (int i = 0; i < words.Length; i++)
            {
                string word = words[i];
                if (string.IsNullOrEmpty(word) || word.Length < minLength)
                {
                    continue;
                }
                int index = result.IndexOf(word, comparison);
                if (index < 0)
                {
                    continue;
                }
                found = true;
                StringBuilder masked = new StringBuilder();
                for (int c = 0; c < word.Length; c++)
                {
                    masked.Append(mask);
                }
                while (index >= 0)
                {
                    result = result.Substring(0, index) + masked + result.Substring(index + word.Length);
                    index = result.IndexOf(word, index + masked.Length, comparison);
                }
                if (stopAtFirst)
                {
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// The power of ten that turns every probability into a whole number: 10^n for the most
        /// decimal places among them (0.05 and 0.125 give 1000). At least 1.
        /// </summary>
        public static long GetBaseNumber(double[] probabilities)
        {
            int places = 0;
            if (probabilities != null)
            {
                for (int i = 0; i < probabilities.Length; i++)
                {
                    string text = ((decimal)probabilities[i]).ToString(CultureInfo.InvariantCulture);
                    int dot = text.IndexOf('.');
                    if (dot < 0)
                    {
                        continue;
                    }
                    int count = text.TrimEnd('0').Length - dot - 1;
                    if (count > places)
                    {
                        places = count;
                    }
                }
            }
            if (places > 15)
            {
                places = 15;
            }
            long result = 1;
            for (int i = 0; i < places; i++)
            {
                result *= 10;
            }
            return result;
        }

        /// <summary>
        /// A random number from min to max, both included.
        /// </summary>
        public static long GetRandomNumber(System.Random rand, long min, long max)
        {
            if (max <= min)
            {
                return min;
            }
            double range = (double)(max - min) + 1;
            long value = min + (long)(rand.NextDouble() * range);
            if (value > max)
            {
                value = max;
            }
            return value;
        }

        /// <summary>
        /// True with a chance of percent out of 100 (0 or less never, 100 or more always).
        /// </summary>
        public static bool GetResultByWeight(int percent)
        {
            return random.Next(100) < percent;
        }

        /// <summary>
        /// True when the device reports any network connection.
        /// </summary>
        public static bool CheckNetwordAvailable()
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
