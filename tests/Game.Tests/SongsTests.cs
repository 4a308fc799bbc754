/*
 * Tests for the merged song data, the song library popup, the chapter song-select screen and song
 * downloads, each run inside a fresh World that holds the backend store and the frame loop. Songs
 * seeds a returning player, resets the SongManager statics, starts the client and waits for the
 * home UI; its other helpers read store rows matched on the device id and click objects by path. A
 * click sends OnClick, runs a second of frames and fails on any frame error. The download tests
 * route song files to a loopback TcpListener through BmobFileHost.SongsBase and gate its sends
 * with events or semaphores. Within steps frames while the download threads work.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using cn.bmob.api;
using cn.bmob.io;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A returning player with these stars and diamonds starts the client and reaches the home screen
    // through the game's own login; the prompt popup is put under the UI root as the main scene holds it.
    static class Songs
    {
        /// <summary>
        /// Store rows are matched on this value, in the "username" column of _User and the
        /// "userName" column of SongUnlockInfo.
        /// </summary>
        public static string User { get { return SystemInfo.deviceUniqueIdentifier; } }

        /// <summary>
        /// The player rows must be seeded before StartGame, or login would not find them.
        /// </summary>
        public static void LoggedIn(World world, int star, int diamond)
        {
            World.ReturningPlayer(diamond: diamond, star: star, nick: "乐手");
            // The selection and the return-to-free-mode flag are statics; a fresh process starts them so.
            SongManager.chapterSongId = 0;
            SongManager.difficultyType = DifficultyType.Easy;
            SongManager.ModeChapterId = 1;
            SongManager.isGoto = false;
            world.StartGame();
            // The scene name alone can match before the home panel exists, so the wait also needs
            // a ManiInterfaceUI object; 120f is the limit passed to RunUntil.
            bool home = FrameLoop.RunUntil(() => FrameLoop.ActiveScene == "MainUIScene" && Object.FindObjectOfType<ManiInterfaceUI>() != null, 120f);
            Assert.True(home);
            FrameLoop.Run(2f);
            // Startup errors are dropped here, so Click's zero-error assertion only sees errors
            // raised by the test's own steps.
            FrameLoop.Errors.Clear();
        }

        public static Dictionary<string, object> UserRow()
        {
            // First throws when the player has no row; Unlock below uses FirstOrDefault, so tests
            // can assert null for a song that was never unlocked.
            return BmobStore.Current.Table("_User").First(r => (string)r["username"] == User);
        }

        public static Dictionary<string, object> Unlock(int soundId)
        {
            // Convert.ToInt32 lets the comparison hold whichever numeric type the store keeps for
            // id.
            return BmobStore.Current.Table("SongUnlockInfo").FirstOrDefault(r => (string)r["userName"] == User && System.Convert.ToInt32(r["id"]) == soundId);
        }

        public static int Int(Dictionary<string, object> row, string column)
        {
            return System.Convert.ToInt32(row[column]);
        }

        public static void Click(Component panel, string path)
        {
            // "." stands for the panel itself, as when a chapter item is clicked whole.
            Transform t = path == "." ? panel.transform : panel.transform.Find(path);
            // Find returns null for a missing path, and an inactive object counts as missing, so a
            // hidden button fails here and is not clicked.
            Assert.True(t != null && t.gameObject.activeInHierarchy, "no active " + path);
            t.gameObject.SendMessage("OnClick");
            // One second of frames lets the click's callbacks and coroutines finish before the
            // errors are checked.
            FrameLoop.Run(1f);
            Assert.True(FrameLoop.Errors.Count == 0, string.Join("\n", FrameLoop.Errors));
        }

        public static bool Active(Component panel, string path)
        {
            Transform t = panel.transform.Find(path);
            return t != null && t.gameObject.activeInHierarchy;
        }

        public static string Text(Component panel, string path)
        {
            // A missing path or a missing UILabel ends in a NullReferenceException, not an
            // assertion.
            return panel.transform.Find(path).GetComponent<UILabel>().text;
        }

        // The library opened from the home screen's download button.
        public static DownloadSoundInfoItem[] OpenLibrary(int chapter)
        {
            UIManagers.Instance.OpenUI_DownloadSoundPopup(chapter);
            FrameLoop.Run(0.5f);
            // Ordering by itemPos keeps the array in list order; in these tests index i is song
            // i+1, so [2] is song 3 and [3] is song 4.
            return Object.FindObjectsOfType<DownloadSoundInfoItem>().Where(i => i.gameObject.activeInHierarchy).OrderBy(i => i.itemPos).ToArray();
        }

        public static ChoiceSongInfo OpenSongSelect(DifficultyType difficulty, int chapter)
        {
            UIManagers.Instance.OpenUI_ChapterSongSelectUI(SoundModeType.Freemode_Base, difficulty, chapter);
            FrameLoop.Run(0.5f);
            return Object.FindObjectOfType<ChoiceSongInfo>();
        }
    }

    public class SongsTests
    {
        [Fact]
        public void SongDataMergesTheTablesWithThePlayersRows()
        {
            using (World world = new World())
            {
                Songs.LoggedIn(world, 0, 0);
                SongManager songs = SongManager.Instance;
                // The counts come from the seeded song table and the player's rows; the flags and
                // records below check that each song's lock, download state, score and bpm were
                // merged into the lookups.
                Assert.Equal(9, songs.songInfoDict.Count);
                Assert.True(songs.GetSongInfo(1).isDownLoad);
                Assert.True(songs.GetSongInfo(3).isLock);
                Assert.False(songs.GetSongInfo(3).isDownLoad);
                Assert.False(songs.GetSongInfo(4).isLock);
                Assert.NotNull(Songs.Unlock(25));
                Assert.Equal(20, songs.songUserInfoDict.Count);
                Assert.Equal(8800, songs.GetSongUserInfo(4).highScores);
                Assert.Equal(100, songs.GetSongUserInfo(4).bpm);
                Assert.Equal(150, songs.GetSongUserInfo(1200004).bpm);
                Assert.Equal("song_3", songs.GetSongUserInfo(1200004).imgID);
            }
        }

        [Fact]
        public void LibraryUnlocksBySongStars()
        {
            using (World world = new World())
            {
                // Five stars and no diamonds: row 3, song 4, unlocks on stars alone, writes its
                // unlock row, spends no diamonds and swaps the unlock button for the download
                // button.
                Songs.LoggedIn(world, 5, 0);
                DownloadSoundInfoItem[] rows = Songs.OpenLibrary(1);
                Assert.Equal(8, rows.Length);
                DownloadSoundInfoItem row = rows[3];
                Assert.Equal("晨风", Songs.Text(row, "SoundName"));
                Songs.Click(row, "SoundUnlockBtn");
                Assert.False(Songs.Active(row, "SoundUnlockBtn"));
                Assert.True(Songs.Active(row, "DownloadSoundBtn"));
                Assert.NotNull(Songs.Unlock(4));
                Assert.Equal(0, Songs.Int(Songs.UserRow(), "diamond"));
            }
        }

        [Fact]
        public void LibraryUnlocksWithDiamondsWhenStarsAreShort()
        {
            using (World world = new World())
            {
                // Song 5 needs more than five stars, so the popup offers it for 20 diamonds;
                // confirming takes the balance from 100 to 80.
                Songs.LoggedIn(world, 5, 100);
                DownloadSoundInfoItem row = Songs.OpenLibrary(1)[4];
                Songs.Click(row, "SoundUnlockBtn");
                PopupInfo popup = PopupInfo.Instance;
                Assert.Equal("星星不足，是否花费20钻石解锁歌曲《霓虹街道》？", Songs.Text(popup, "Popup/PopupDes"));
                Songs.Click(popup, "Popup/PopupGotoBtn");
                Assert.Equal(80, Songs.Int(Songs.UserRow(), "diamond"));
                Assert.NotNull(Songs.Unlock(5));
                Assert.True(Songs.Active(row, "DownloadSoundBtn"));
            }
        }

        [Fact]
        public void NotEnoughDiamondsOpensThePurchasePrompt()
        {
            using (World world = new World())
            {
                // With 10 diamonds the 20-diamond price cannot be paid, so confirming opens the
                // diamond shop, spends nothing and leaves the song locked.
                Songs.LoggedIn(world, 5, 10);
                DownloadSoundInfoItem row = Songs.OpenLibrary(1)[4];
                Songs.Click(row, "SoundUnlockBtn");
                Songs.Click(PopupInfo.Instance, "Popup/PopupGotoBtn");
                GameObject shop = UIManagers.Instance.GetUIObject(UIType.BuyDiamondPopup);
                Assert.True(shop != null && shop.activeInHierarchy);
                Assert.Equal(10, Songs.Int(Songs.UserRow(), "diamond"));
                Assert.Null(Songs.Unlock(5));
                Assert.True(Songs.Active(row, "SoundUnlockBtn"));
            }
        }

        [Fact]
        public void LibraryDownloadsTheSongFileThenClaimsItsDiamondsOnce()
        {
            using (World world = new World())
            {
                // Row 2 is song 3, which the seeded rows leave undownloaded; the download writes
                // song3.ogg and appends "3,song3.ogg" to the local loaded-file list.
                Songs.LoggedIn(world, 0, 0);
                DownloadSoundInfoItem row = Songs.OpenLibrary(1)[2];
                Songs.Click(row, "DownloadSoundBtn");
                DownloadPopup popup = DownloadPopup.Instance;
                // Both conditions are needed: the label changes on screen while the manager's
                // record is checked separately.
                Assert.True(FrameLoop.RunUntil(() => Songs.Text(popup, "DownloadInfo/DownLoadLabel") == "下载完成" && SongDownloadManager.Instance.IsSongDownloaded(3), 10f));
                string data = Application.persistentDataPath;
                Assert.Contains("3,song3.ogg", File.ReadAllText(Path.Combine(data, SongDownloadManager.loacalLoadedFileName)));
                Assert.True(File.Exists(Path.Combine(data, "song3.ogg")));
                // Confirming closes the popup and sets isDownloaded on the store row; only then is
                // the receive button clicked.
                Songs.Click(popup, "DownloadInfo/DownloadSureBtn");
                Assert.False(popup.gameObject.activeSelf);
                Assert.True((bool)Songs.Unlock(3)["isDownloaded"]);

                Songs.Click(row, "ReceiveSoundBtn");
                // Receiving pays 5 diamonds and sets isAward; the receive button is replaced by
                // the Ok mark, so a second claim has no active button.
                Assert.Equal(5, Songs.Int(Songs.UserRow(), "diamond"));
                Assert.True((bool)Songs.Unlock(3)["isAward"]);
                Assert.False(Songs.Active(row, "ReceiveSoundBtn"));
                Assert.True(Songs.Active(row, "ReceiveSoundOk"));
            }
        }

        // The song file comes from a server that sends half of it, then the rest once the player has
        // cancelled: the running download stops and leaves neither the file nor its record.
        [Fact]
        public void CancellingADownloadStopsItAndLeavesNoFile()
        {
            // The server sends the first half, waits up to 10000 ms for the cancel, then sends the
            // rest; the timeout keeps the server thread from hanging if the test fails first.
            ManualResetEvent cancelled = new ManualResetEvent(false);
            WithSongServer(server =>
            {
                using (TcpClient client = server.AcceptTcpClient())
                {
                    Send(client, true);
                    cancelled.WaitOne(10000);
                    Send(client, false);
                }
            }, serve =>
            {
                using (World world = new World())
                {
                    Songs.LoggedIn(world, 0, 0);
                    DownloadSoundInfoItem row = Songs.OpenLibrary(1)[2];
                    Songs.Click(row, "DownloadSoundBtn");
                    string file = Path.Combine(Application.persistentDataPath, "song3.ogg");
                    // The file already exists after the first half arrives, so the cancel below
                    // must remove a partly written file.
                    Assert.True(File.Exists(file));
                    Songs.Click(DownloadPopup.Instance, "DownloadInfo/DownloadCancelBtn");
                    // Set comes after the cancel click, so the rest of the bytes arrive only once
                    // the download is stopped; Join waits until they are sent and the connection
                    // closed.
                    cancelled.Set();
                    serve.Join();
                    // Removal happens off the main thread, so the check polls with Within.
                    Assert.True(Within(() => !File.Exists(file)));
                    Assert.False(SongDownloadManager.Instance.IsSongDownloaded(3));
                    Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, SongDownloadManager.loacalLoadedFileName)));
                    Assert.True(Songs.Active(row, "DownloadSoundBtn"));
                }
            });
        }

        // Song 3 is cancelled half in and song 4, or song 3 again, started at once; the server sends the
        // rest of the cancelled song 3 after half of the next: song 3 leaves no file when the next is
        // song 4 and keeps the retry's file when it is song 3, and the next completes on its own bytes.
        [Theory]
        [InlineData(4)]
        [InlineData(3)]
        public void ACancelledDownloadDoesNotCountForTheNext(int next)
        {
            // Each Release lets the server take one step: the first sends the rest of the
            // cancelled song 3, the second the rest of the following download.
            SemaphoreSlim step = new SemaphoreSlim(0);
            WithSongServer(server =>
            {
                using (TcpClient song3 = server.AcceptTcpClient())
                {
                    Send(song3, true);
                    using (TcpClient following = server.AcceptTcpClient())
                    {
                        Send(following, true);
                        step.Wait(10000);
                        Send(song3, false);
                        step.Wait(10000);
                        Send(following, false);
                    }
                }
            }, serve =>
            {
                using (World world = new World())
                {
                    // Five stars unlock song 4 through rows[3], so it can be the next download
                    // when next is 4.
                    Songs.LoggedIn(world, 5, 0);
                    DownloadSoundInfoItem[] rows = Songs.OpenLibrary(1);
                    Songs.Click(rows[3], "SoundUnlockBtn");
                    Songs.Click(rows[2], "DownloadSoundBtn");
                    DownloadPopup popup = DownloadPopup.Instance;
                    UISprite progress = popup.transform.Find("DownloadInfo/ProgressBg/ProgressIcon").GetComponent<UISprite>();
                    // A fill of 0.5 means the first 4096 of 8192 bytes have been read.
                    Assert.True(Within(() => progress.fillAmount >= 0.5f));
                    Songs.Click(popup, "DownloadInfo/DownloadCancelBtn");
                    // rows[next - 1] is song next; the server's second AcceptTcpClient waits for
                    // this connection.
                    Songs.Click(rows[next - 1], "DownloadSoundBtn");
                    Assert.True(Within(() => progress.fillAmount >= 0.5f));
                    step.Release();
                    string data = Application.persistentDataPath;
                    // With next 4 the cancelled file must disappear; with next 3 the retry owns
                    // song3.ogg, so Within runs its full five seconds and returns false.
                    Assert.Equal(next == 4, Within(() => !File.Exists(Path.Combine(data, "song3.ogg"))));
                    FrameLoop.Run(1f);
                    // The late bytes of the cancelled song 3 must not finish the next download, so
                    // after a second of frames it is still in progress and unrecorded.
                    Assert.Equal("下载中", Songs.Text(popup, "DownloadInfo/DownLoadLabel"));
                    Assert.False(SongDownloadManager.Instance.IsSongDownloaded(next));

                    step.Release();
                    string file = Path.Combine(data, "song" + next + ".ogg");
                    // 8192 bytes are exactly the two halves sent on the next download's own
                    // connection; any of song 3's bytes appended would make the file longer.
                    Assert.True(Within(() => Songs.Text(popup, "DownloadInfo/DownLoadLabel") == "下载完成" && File.Exists(file) && new FileInfo(file).Length == 8192));
                    // The list must hold a single line, for the next song only.
                    Assert.Equal(next + ",song" + next + ".ogg", File.ReadAllText(Path.Combine(data, SongDownloadManager.loacalLoadedFileName)).Trim());
                    serve.Join();
                }
            });
        }

        // The server sends half of the song file and drops the connection: the failed download closes
        // its file, which can then be opened alone.
        [Fact]
        public void ABrokenDownloadClosesItsFile()
        {
            // Disposing the client after one half drops the connection before the 8192 bytes
            // promised by the head.
            WithSongServer(server =>
            {
                using (TcpClient client = server.AcceptTcpClient())
                {
                    Send(client, true);
                }
            }, serve =>
            {
                using (World world = new World())
                {
                    Songs.LoggedIn(world, 0, 0);
                    Songs.Click(Songs.OpenLibrary(1)[2], "DownloadSoundBtn");
                    // Join makes sure the connection is dropped before the file is checked.
                    serve.Join();
                    string file = Path.Combine(Application.persistentDataPath, "song3.ogg");
                    Assert.True(Within(() =>
                    {
                        try
                        {
                            // FileShare.None makes the open fail with IOException while any other
                            // handle is still open, so Within keeps retrying until the download
                            // has released the file.
                            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                            {
                                return true;
                            }
                        }
                        catch (IOException)
                        {
                            return false;
                        }
                    }));
                }
            });
        }

        // Plays while a local song server stands in for the song files: serve answers its connections
        // on its own thread, which play is handed; the song base is put back afterwards.
        static void WithSongServer(System.Action<TcpListener> serve, System.Action<Thread> play)
        {
            // Port 0 lets the system pick a free port, which is read back from LocalEndpoint for
            // the song base.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Thread thread = new Thread(() =>
            {
                try
                {
                    // IOException from writing to a connection the client has already closed, as
                    // after a cancel, is ignored.
                    serve(server);
                }
                catch (IOException)
                {
                }
            });
            thread.Start();
            // The trailing slash makes the resolved song file names append directly to the base.
            BmobFileHost.SongsBase = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/";
            try
            {
                play(thread);
            }
            finally
            {
                // The base is cleared in finally so later tests do not resolve song files to a
                // server that has stopped.
                BmobFileHost.SongsBase = null;
                server.Stop();
            }
        }

        // Half of an 8192-byte song file, after the response head when it is the first half.
        static void Send(TcpClient client, bool first)
        {
            // The stream is not disposed here; the caller's using on the TcpClient closes it.
            NetworkStream stream = client.GetStream();
            if (first)
            {
                // Content-Length 8192 tells the client to expect both halves, so a dropped
                // connection after one half is a broken download.
                byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 8192\r\n\r\n");
                stream.Write(head, 0, head.Length);
            }
            // The body is zero bytes; only the count matters to the tests.
            stream.Write(new byte[4096], 0, 4096);
        }

        // Steps frames while the download threads work, for up to five seconds; answers done().
        static bool Within(System.Func<bool> done)
        {
            // At most 100 rounds of a 50 ms sleep and one frame step, about five seconds; the
            // sleep gives the download threads time and the step runs their callbacks on the frame
            // loop.
            for (int i = 0; i < 100 && !done(); i++)
            {
                Thread.Sleep(50);
                FrameLoop.Step();
            }
            // done is checked once more so a condition met on the last step still counts.
            return done();
        }

        [Fact]
        public void LibraryHasAPageAChapter()
        {
            using (World world = new World())
            {
                Songs.LoggedIn(world, 0, 0);
                Songs.OpenLibrary(1);
                DownloadSoundPopup library = DownloadSoundPopup.Instance;
                // The chapter 2 button hides the first page and shows the second, whose grid holds
                // one song.
                Songs.Click(library, "DownloadSoundInfo/DownloadBtns/Chapter2/DownloadBtn");
                Assert.False(Songs.Active(library, "DownloadSoundInfo/ScrollView1"));
                DownloadSoundInfoItem only = library.transform.Find("DownloadSoundInfo/ScrollView2/DownloadSoundGrid").GetComponentInChildren<DownloadSoundInfoItem>();
                Assert.Equal("雪地藏獒", Songs.Text(only, "SoundName"));
            }
        }

        [Fact]
        public void SongSelectShowsTheChapterSongsWithTheirRecordsAndConditions()
        {
            using (World world = new World())
            {
                Songs.LoggedIn(world, 0, 0);
                ChoiceSongInfo choice = Songs.OpenSongSelect(DifficultyType.Easy, 1);
                List<SongSelectItem> items = ChoiceSongInfo.myItemList;
                // All chapter 1 songs are open on Easy; item 3 shows its two conditions and its
                // bpm.
                Assert.True(items.All(i => i.isOpen));
                Assert.Equal("分数达到300", Songs.Text(items[3], "SongSelectBg/SongConditionBg/Value1"));
                Assert.Equal("评价达到A", Songs.Text(items[3], "SongSelectBg/SongConditionBg/Value2"));
                Assert.Equal("100", Songs.Text(items[3], "DifficultyAndBPM/BPMValue"));
                for (int i = 0; i < 3; i++)
                {
                    // Three clicks on the right arrow move the selection from 0 to 3, and the
                    // panel then shows that song's best score and the player's nick.
                    Songs.Click(choice, "SongSelectBtn/SongSelectRBtn");
                }
                Assert.Equal(3, SongManager.chapterSongId);
                Assert.Equal("8800", Songs.Text(choice, "SongConditionBg/SongConditionShow/FullServiceHideScores"));
                Assert.Equal("乐手", Songs.Text(choice, "SongConditionBg/SongConditionShow/FullServiceHideName"));
                InterfaceButtons buttons = Object.FindObjectOfType<InterfaceButtons>();
                ChapterItem[] chapters = buttons.GetComponentsInChildren<ChapterItem>();
                // Two chapter items have their lock marker hidden.
                Assert.Equal(2, chapters.Count(c => !c.transform.Find("ChapterItemLock").gameObject.activeSelf));

                // Opening chapter 2 leaves two of its items open and shows a different bpm on its
                // first item.
                Songs.Click(chapters[1], ".");
                Assert.Equal(2, items.Count(i => i.isOpen));
                Assert.Equal("150", Songs.Text(items[0], "DifficultyAndBPM/BPMValue"));

                Songs.Click(chapters[0], ".");
                // Back on chapter 1, the difficulty button switches to the hard setting, and item
                // 3 shows that difficulty's bpm.
                Songs.Click(buttons, "DifficultyChoseBg/DiffChoseBtn");
                Assert.Equal("困难", Songs.Text(buttons, "DifficultyChoseBg/DiffChoseBtn/DiffChoseLabel"));
                Assert.Equal("150", Songs.Text(items[3], "DifficultyAndBPM/BPMValue"));
            }
        }

        [Fact]
        public void SongSelectUnlocksWithStarsOrSendsToTheLibrary()
        {
            using (World world = new World())
            {
                // Item 4 costs no more than five stars, so its lock button unlocks in place; item
                // 5 costs more, so its lock button opens the library and writes no unlock row.
                Songs.LoggedIn(world, 5, 0);
                Songs.OpenSongSelect(DifficultyType.Easy, 1);
                SongSelectItem cheap = ChoiceSongInfo.myItemList[4];
                Songs.Click(cheap, "SongSelectBg/LockAndDownload/LockBtn");
                Assert.NotNull(Songs.Unlock(4));
                Assert.True(Songs.Active(cheap, "SongSelectBg/LockAndDownload/DownloadBtn"));

                Songs.Click(ChoiceSongInfo.myItemList[5], "SongSelectBg/LockAndDownload/LockBtn");
                Assert.Null(Songs.Unlock(5));
                Assert.NotNull(DownloadSoundPopup.Instance);
                Assert.True(DownloadSoundPopup.Instance.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void StartButtonWaitsForTheDownloadThenHandsTheLevelToTheGame()
        {
            using (World world = new World())
            {
                Songs.LoggedIn(world, 0, 0);
                Songs.OpenSongSelect(DifficultyType.Easy, 1);
                InterfaceButtons buttons = Object.FindObjectOfType<InterfaceButtons>();
                UIButton start = buttons.transform.Find("StartGameBtn").GetComponent<UIButton>();
                ChoiceSongInfo choice = Object.FindObjectOfType<ChoiceSongInfo>();
                Assert.True(start.isEnabled);
                // Moving the selection to index 3 disables the start button; moving back to index
                // 0 enables it again.
                for (int i = 0; i < 3; i++)
                {
                    Songs.Click(choice, "SongSelectBtn/SongSelectRBtn");
                }
                Assert.False(start.isEnabled);
                for (int i = 0; i < 3; i++)
                {
                    Songs.Click(choice, "SongSelectBtn/SongSelectLBtn");
                }
                Assert.True(start.isEnabled);
                // Clearing the captured debug lines first makes the assertion see only what the
                // start click logs.
                Debug.Lines.Clear();
                start.gameObject.SendMessage("OnClick");
                FrameLoop.Run(1f);
                Assert.Contains(Debug.Lines, l => l.Contains("StartGame>>> dgId=0, _id=1"));
                // Starting the level writes a new physical value of 25 to the player's row.
                Assert.Equal(25, Songs.Int(Songs.UserRow(), "physical"));
            }
        }

        [Fact]
        public void SongFilesAreServedFromTheSettingsPlace()
        {
            string url = "http://127.0.0.1:18080/songs/song4.ogg";
            try
            {
                BmobFileHost.SongsBase = "http://127.0.0.1:9000/files/";
                Assert.Equal("http://127.0.0.1:9000/files/song4.ogg", BmobFileHost.Resolve(url));
                BmobFileHost.SongsBase = "/srv/songs";
                Assert.Equal("file:///srv/songs/song4.ogg", BmobFileHost.Resolve(url));
            }
            finally
            {
                BmobFileHost.SongsBase = null;
            }
        }
    }
}
