/*
 * Fills the GameScore table with rows for other players and for the logged-in social player, then
 * opens the rank panel. It reads the panel's grid rows by name to check their order, the rank
 * numbers and the player's marked row. One test opens the panel through UIManagers, the other
 * through the main screen's ranking button.
 */
using System.Collections.Generic;
using cn.bmob.api;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LeaderboardTests
    {
        static void Score(string name, string nick, long score)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            row["userName"] = name;
            row["userNick"] = nick;
            row["score"] = score;
            BmobStore.Current.Insert("GameScore", row);
        }

        [Fact]
        public void RankPanelListsScoresBestFirstAndMarksThePlayersRow()
        {
            using (World world = new World())
            {
                // p1 to p7 score 900 down to 300 in steps of 100. The player's 450 falls between
                // p5's 500 and p6's 400, so the player is sixth of eight, and Nick7 at 300 is last
                // in rankItem8.
                for (int i = 1; i <= 7; i++)
                {
                    Score("p" + i, "Nick" + i, 1000 - i * 100);
                }
                Score(SocialPlayer.Name, "Me", 450);
                SocialPlayer.LogIn("Me");

                UIManagers.Instance.OpenUI(UIType.UserRankPanel);
                FrameLoop.Run(2f);

                string grid = "UI Root/UIManagers/UserRankPanel(Clone)/UserRank/ScrollView/Grid/";
                Assert.Equal("Nick1", World.Label(grid + "rankItem1/name"));
                Assert.Equal("900", World.Label(grid + "rankItem1/totalScore"));
                Assert.Equal("Me", World.Label(grid + "rankItem6/name"));
                Assert.Equal("6", World.Label(grid + "rankItem6/rank"));
                // The player's row has its own background sprite, and RankManager holds the same
                // rank, 6, and the score 450.
                Assert.Equal("paihangbangdi2", GameObject.Find(grid + "rankItem6/bg").GetComponent<UISprite>().spriteName);
                Assert.Equal("Nick7", World.Label(grid + "rankItem8/name"));
                Assert.Equal(6, RankManager.Instance.myRankInfo.rank);
                Assert.Equal(450, RankManager.Instance.curScore);

                // After the close button, no active panel object may be found.
                SocialPlayer.Click("UI Root/UIManagers/UserRankPanel(Clone)/UserRank/closeBtn");
                Assert.Null(GameObject.Find("UI Root/UIManagers/UserRankPanel(Clone)"));
                SocialPlayer.NoErrors();
            }
        }

        // A player ranked in the top three (rows with an icon instead of a number) finds the row marked.
        [Fact]
        public void APlayerInTheTopThreeFindsTheirRowMarked()
        {
            using (World world = new World())
            {
                // 800 behind 900 makes the player second, inside the top three, whose rows carry a
                // rankIcon. The marked background must still be applied to that row.
                Score("p1", "Nick1", 900);
                Score(SocialPlayer.Name, "Me", 800);
                SocialPlayer.LogIn("Me");

                SocialPlayer.Click("UI Root/UIManagers/ManiInterfaceUI(Clone)/FunctionInfo/functionBtns/RankingListBtn");
                FrameLoop.Run(2f);

                string grid = "UI Root/UIManagers/UserRankPanel(Clone)/UserRank/ScrollView/Grid/";
                Assert.Equal("Nick1", World.Label(grid + "rankItem1/name"));
                Assert.Equal("Me", World.Label(grid + "rankItem2/name"));
                Assert.NotNull(GameObject.Find(grid + "rankItem2/rankIcon"));
                Assert.Equal("paihangbangdi2", GameObject.Find(grid + "rankItem2/bg").GetComponent<UISprite>().spriteName);
                SocialPlayer.NoErrors();
            }
        }
    }
}
