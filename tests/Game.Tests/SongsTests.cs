using System.Collections.Generic;
using System.IO;
using System.Linq;
using cn.bmob.api;
using cn.bmob.io;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The logged-in client as LoginManager leaves it on the home screen: the player's row, the managers
    // that InitGameMangers adds, the song data loaded and merged, then the main scene with the objects
    // that the song screens reach (UIManagers, the prompt popup, floating texts, the purchase prompt).
    static class Songs
    {
        public const string User = "songs-player";

        public static void LoggedIn(int star, int diamond, int physical = 30)
        {
            BmobStore.Current.Insert("_User", new Dictionary<string, object>
            {
                { "username", User }, { "password", "YOUR_GLOBAL_PASSWORD" }, { "nickname", "乐手" },
                { "star", star }, { "diamond", diamond }, { "physical", physical }, { "coin", 0 }
            });
            PlayerPrefs.SetInt("OneDSP", 1);
            PlayerPrefs.SetInt("OneCS", 1);
            FrameLoop.RegisterScene("StartScene", () => { });
            FrameLoop.RegisterScene("MainUIScene", BuildMainScene);

            GameObject sdk = Host.Scenes.Make("LoginManager", null, typeof(BmobUnity), typeof(LoginManager));
            LoginManager login = sdk.GetComponent<LoginManager>();
            login.logBtn = Host.Scenes.Label<UIButton>("logBtn", null);
            sdk.SetActive(true);
            login.userInfo = new UserInfo { userName = User, nickName = "乐手", star = star, diamond = diamond, physical = physical };

            GameObject managers = Host.Scenes.Make("GameManager", null, typeof(ThreadManager), typeof(DownloadManager),
                typeof(AudioManager), typeof(SongDownloadManager), typeof(AsyncDownloadManager), typeof(MissionManager),
                typeof(ActivityInfoManager), typeof(Engin_TalkingDataGA), typeof(ChannelManager));
            managers.SetActive(true);
            // Their tables and channel rows belong to the home screen; only their Instance is reached here.
            managers.GetComponent<ChannelManager>().enabled = false;
            managers.GetComponent<MissionManager>().enabled = false;
            Object.DontDestroyOnLoad(managers);
            managers.AddComponent<SongManager>();
            Assert.True(FrameLoop.RunUntil(() => login.isSongInited, 20f));
            SongManager.Instance.InitUserSong();
            FrameLoop.LoadScene("MainUIScene");
            FrameLoop.Run(0.5f);
        }

        static void BuildMainScene()
        {
            GameObject root = Host.Scenes.Make("UI Root", null, typeof(UIRoot));
            Host.Scenes.Make("MaskBg", root.transform).SetActive(true);
            Host.Scenes.Make("UIManagers", root.transform, typeof(UIManagers)).SetActive(true);

            GameObject jf = Host.Scenes.Make("JFPanel", root.transform, typeof(JFPanelUI));
            Host.Scenes.Make("JFJiemian1", jf.transform);
            Host.Scenes.Make("JFJiemian2", jf.transform);
            jf.SetActive(true);
            root.SetActive(true);

            GameObject popup = Host.Scenes.Make("PopupInfo", root.transform, typeof(TweenPosition));
            GameObject box = Host.Scenes.Make("Popup", popup.transform);
            Host.Scenes.Label<UILabel>("PopupName", box.transform);
            Host.Scenes.Label<UILabel>("PopupDes", box.transform);
            Host.Scenes.Label<UIButton>("PopupCancelBtn", box.transform);
            Host.Scenes.Label<UIButton>("PopupGotoBtn", box.transform);
            box.SetActive(true);
            popup.SetActive(true);
            popup.AddComponent<PopupInfo>();
            popup.SetActive(false);

            GameObject templates = Host.Scenes.Make("Templates", null);
            GameObject floating = Host.Scenes.Make("Text", templates.transform, typeof(UILabel), typeof(TweenAlpha), typeof(TweenPosition), typeof(LabelText));
            floating.SetActive(true);
            GameObject text = Host.Scenes.Make("PopupText", root.transform, typeof(PopupText));
            text.GetComponent<PopupText>().textGo = floating;
            text.SetActive(true);
        }

        public static Dictionary<string, object> UserRow()
        {
            return BmobStore.Current.Table("_User").First(r => (string)r["username"] == User);
        }

        public static Dictionary<string, object> Unlock(int soundId)
        {
            return BmobStore.Current.Table("SongUnlockInfo").FirstOrDefault(r => (string)r["userName"] == User && System.Convert.ToInt32(r["id"]) == soundId);
        }

        public static int Int(Dictionary<string, object> row, string column)
        {
            return System.Convert.ToInt32(row[column]);
        }

        public static void Click(Component panel, string path)
        {
            Transform t = path == "." ? panel.transform : panel.transform.Find(path);
            Assert.True(t != null && t.gameObject.activeInHierarchy, "no active " + path);
            t.gameObject.SendMessage("OnClick");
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
            return panel.transform.Find(path).GetComponent<UILabel>().text;
        }

        // The library opened from the home screen's download button.
        public static DownloadSoundInfoItem[] OpenLibrary(int chapter)
        {
            UIManagers.Instance.OpenUI_DownloadSoundPopup(chapter);
            FrameLoop.Run(0.5f);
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
                Songs.LoggedIn(0, 0);
                SongManager songs = SongManager.Instance;
                Assert.Equal(9, songs.songInfoDict.Count);
                Assert.True(songs.GetSongInfo(1).isDownLoad);
                Assert.True(songs.GetSongInfo(3).isLock);
                Assert.False(songs.GetSongInfo(3).isDownLoad);
                Assert.False(songs.GetSongInfo(4).isLock);
                Assert.NotNull(Songs.Unlock(25));
                Assert.Equal(17, songs.songUserInfoDict.Count);
                Assert.Equal(8800, songs.GetSongUserInfo(1100001).highScores);
                Assert.Equal(100, songs.GetSongUserInfo(1100001).bpm);
                Assert.Equal(150, songs.GetSongUserInfo(1200001).bpm);
                Assert.Equal("hard1", songs.GetSongUserInfo(1200001).imgID);
            }
        }

        [Fact]
        public void LibraryUnlocksBySongStars()
        {
            using (World world = new World())
            {
                Songs.LoggedIn(5, 0);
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
                Songs.LoggedIn(5, 100);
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
                Songs.LoggedIn(5, 10);
                DownloadSoundInfoItem row = Songs.OpenLibrary(1)[4];
                Songs.Click(row, "SoundUnlockBtn");
                Debug.Lines.Clear();
                Songs.Click(PopupInfo.Instance, "Popup/PopupGotoBtn");
                Assert.Contains(Debug.Lines, l => l.Contains("BuyDiamondPopup"));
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
                Songs.LoggedIn(0, 0);
                DownloadSoundInfoItem row = Songs.OpenLibrary(1)[2];
                Songs.Click(row, "DownloadSoundBtn");
                DownloadPopup popup = DownloadPopup.Instance;
                Assert.True(FrameLoop.RunUntil(() => Songs.Text(popup, "DownloadInfo/DownLoadLabel") == "下载完成" && SongDownloadManager.Instance.IsSongDownloaded(3), 10f));
                string data = Application.persistentDataPath;
                Assert.Contains("3,song3.ogg", File.ReadAllText(Path.Combine(data, SongDownloadManager.loacalLoadedFileName)));
                Assert.True(File.Exists(Path.Combine(data, "song3.ogg")));
                Songs.Click(popup, "DownloadInfo/DownloadSureBtn");
                Assert.False(popup.gameObject.activeSelf);
                Assert.True((bool)Songs.Unlock(3)["isDownloaded"]);

                Songs.Click(row, "ReceiveSoundBtn");
                Assert.Equal(5, Songs.Int(Songs.UserRow(), "diamond"));
                Assert.True((bool)Songs.Unlock(3)["isAward"]);
                Assert.False(Songs.Active(row, "ReceiveSoundBtn"));
                Assert.True(Songs.Active(row, "ReceiveSoundOk"));
            }
        }

        [Fact]
        public void CancellingADownloadKeepsTheSongUndownloaded()
        {
            using (World world = new World())
            {
                Songs.LoggedIn(0, 0);
                DownloadSoundInfoItem row = Songs.OpenLibrary(1)[2];
                row.transform.Find("DownloadSoundBtn").gameObject.SendMessage("OnClick");
                DownloadPopup popup = DownloadPopup.Instance;
                Songs.Click(popup, "DownloadInfo/DownloadCancelBtn");
                Assert.False(popup.gameObject.activeSelf);
                Assert.True(Songs.Active(row, "DownloadSoundBtn"));
                Assert.False(SongManager.Instance.GetSongInfo(3).isDownLoad);
            }
        }

        [Fact]
        public void LibraryHasAPageAChapter()
        {
            using (World world = new World())
            {
                Songs.LoggedIn(0, 0);
                Songs.OpenLibrary(1);
                DownloadSoundPopup library = DownloadSoundPopup.Instance;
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
                Songs.LoggedIn(0, 0);
                ChoiceSongInfo choice = Songs.OpenSongSelect(DifficultyType.Easy, 1);
                List<SongSelectItem> items = ChoiceSongInfo.myItemList;
                Assert.True(items.All(i => i.isOpen));
                Assert.Equal("分数达到5000", Songs.Text(items[0], "SongSelectBg/SongConditionBg/Value1"));
                Assert.Equal("评价达到A", Songs.Text(items[0], "SongSelectBg/SongConditionBg/Value2"));
                Assert.Equal("100", Songs.Text(items[0], "DifficultyAndBPM/BPMValue"));
                Assert.Equal("8800", Songs.Text(choice, "SongConditionBg/SongConditionShow/FullServiceHideScores"));
                Assert.Equal("乐手", Songs.Text(choice, "SongConditionBg/SongConditionShow/FullServiceHideName"));
                InterfaceButtons buttons = Object.FindObjectOfType<InterfaceButtons>();
                ChapterItem[] chapters = buttons.GetComponentsInChildren<ChapterItem>();
                Assert.Equal(2, chapters.Count(c => !c.transform.Find("ChapterItemLock").gameObject.activeSelf));

                Songs.Click(chapters[1], ".");
                Assert.Equal(1, items.Count(i => i.isOpen));
                Assert.Equal("180", Songs.Text(items[0], "DifficultyAndBPM/BPMValue"));

                Songs.Click(chapters[0], ".");
                Songs.Click(buttons, "DifficultyChoseBg/DiffChoseBtn");
                Assert.Equal("困难", Songs.Text(buttons, "DifficultyChoseBg/DiffChoseBtn/DiffChoseLabel"));
                Assert.Equal("150", Songs.Text(items[0], "DifficultyAndBPM/BPMValue"));
            }
        }

        [Fact]
        public void SongSelectUnlocksWithStarsOrSendsToTheLibrary()
        {
            using (World world = new World())
            {
                Songs.LoggedIn(5, 0);
                Songs.OpenSongSelect(DifficultyType.Easy, 1);
                SongSelectItem cheap = ChoiceSongInfo.myItemList[3];
                Songs.Click(cheap, "SongSelectBg/LockAndDownload/LockBtn");
                Assert.NotNull(Songs.Unlock(4));
                Assert.True(Songs.Active(cheap, "SongSelectBg/LockAndDownload/DownloadBtn"));

                Songs.Click(ChoiceSongInfo.myItemList[4], "SongSelectBg/LockAndDownload/LockBtn");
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
                Songs.LoggedIn(0, 0, 30);
                Songs.OpenSongSelect(DifficultyType.Easy, 1);
                InterfaceButtons buttons = Object.FindObjectOfType<InterfaceButtons>();
                UIButton start = buttons.transform.Find("StartGameBtn").GetComponent<UIButton>();
                Assert.True(start.isEnabled);
                ChoiceSongInfo.myItemList[2].isCenter = false;
                Object.FindObjectOfType<ChoiceSongInfo>().transform.Find("SongSelectBtn/SongSelectRBtn").gameObject.SendMessage("OnClick");
                Object.FindObjectOfType<ChoiceSongInfo>().transform.Find("SongSelectBtn/SongSelectRBtn").gameObject.SendMessage("OnClick");
                FrameLoop.Run(0.5f);
                Assert.Equal(2, SongManager.chapterSongId);
                Assert.False(start.isEnabled);

                Object.FindObjectOfType<ChoiceSongInfo>().transform.Find("SongSelectBtn/SongSelectLBtn").gameObject.SendMessage("OnClick");
                Object.FindObjectOfType<ChoiceSongInfo>().transform.Find("SongSelectBtn/SongSelectLBtn").gameObject.SendMessage("OnClick");
                FrameLoop.Run(0.5f);
                Assert.True(start.isEnabled);
                Debug.Lines.Clear();
                Songs.Click(buttons, "StartGameBtn");
                Assert.Contains(Debug.Lines, l => l.Contains("StartGame>>> dgId=0, _id=1100001"));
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
                Assert.Equal("http://127.0.0.1:18080/config/a.txt", BmobFileHost.Resolve("http://127.0.0.1:18080/config/a.txt"));
            }
            finally
            {
                BmobFileHost.SongsBase = null;
            }
        }
    }
}
