// Stand-in for the Bmob file host: the song files that the server's File columns point at
// (http://127.0.0.1:18080/songs/NAME) are served from this machine, from the place the GAME_SONGS setting gives;
// the config files (http://127.0.0.1:18080/config/NAME) from the files Bmob/config beside the program.
using System;
using System.IO;

namespace cn.bmob.io
{
    public static class BmobFileHost
    {
        // Where the seed's song file URLs live.
        public const string SongsUrl = "http://127.0.0.1:18080/songs/";

        // Where the seed's config file URLs live.
        public const string ConfigUrl = "http://127.0.0.1:18080/config/";

        // A folder or a base URL; null reads GAME_SONGS, else the placeholder folder Bmob/songs beside the program.
        public static string SongsBase;

        // The URL the client is given for a file column's URL: song files are pointed at GAME_SONGS, config files at Bmob/config.
        public static string Resolve(string url)
        {
            if (url != null && url.StartsWith(ConfigUrl, StringComparison.Ordinal))
            {
                return new Uri(Path.Combine(AppContext.BaseDirectory, "Bmob", "config", url.Substring(ConfigUrl.Length))).AbsoluteUri;
            }
            if (url == null || !url.StartsWith(SongsUrl, StringComparison.Ordinal))
            {
                return url;
            }
            string name = url.Substring(SongsUrl.Length);
            string root = SongsBase ?? Environment.GetEnvironmentVariable("GAME_SONGS");
            if (string.IsNullOrEmpty(root))
            {
                root = Path.Combine(AppContext.BaseDirectory, "Bmob", "songs");
            }
            if (root.StartsWith("http://", StringComparison.Ordinal) || root.StartsWith("https://", StringComparison.Ordinal))
            {
                return root.TrimEnd('/') + "/" + name;
            }
            if (root.StartsWith("file://", StringComparison.Ordinal))
            {
                root = new Uri(root).LocalPath;
            }
            return new Uri(Path.Combine(Path.GetFullPath(root), name)).AbsoluteUri;
        }
    }
}
