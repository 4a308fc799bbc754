// Stand-in for the game's Bmob cloud functions (server side, not rebuilt): plain table work derived from what the
// callers send and read back. BmobUnity.Endpoint runs them by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using cn.bmob.exception;
using cn.bmob.io;

namespace cn.bmob.api
{
    public static class BmobCloud
    {
        // Number of rows the "Rank" function answers (RankManager.rankCount).
        public const int RankSize = 100;

        // Seconds of a fight-song output round (FightSongManager: goodsNeedTime = 120).
        public const int OutputRoundSeconds = 120;

        public static readonly Dictionary<string, Func<BmobStore, IDictionary<string, object>, object>> Functions =
            new Dictionary<string, Func<BmobStore, IDictionary<string, object>, object>>
            {
                { "Register", Register },
                { "Rank", Rank },
                { "UserRank", UserRank },
                { "OccupyFightSong", OccupyFightSong },
                { "ResetFightSong", ResetFightSong },
                { "ClearUnvalidUserEmail", ClearUnvalidUserEmail }
            };

        // LoginManager.OnRegister: uname, psw, nick, deviceId. Creates the _User row with the columns UserInfo reads.
        public static object Register(BmobStore store, IDictionary<string, object> p)
        {
            string uname = Text(p, "uname");
            if (string.IsNullOrEmpty(uname))
            {
                throw new BmobException("uname is empty.");
            }
            if (store.Select(BmobUnity.UserTable, Where("username", uname)).Count > 0)
            {
                throw new BmobException("username '" + uname + "' already taken.");
            }
            Dictionary<string, object> row = new Dictionary<string, object>();
            row["username"] = uname;
            row["password"] = Text(p, "psw") ?? "";
            row["nickname"] = Text(p, "nick") ?? uname;
            if (Text(p, "deviceId") != null)
            {
                row["deviceId"] = Text(p, "deviceId");
            }
            row["star"] = 0L;
            row["vipLevel"] = 0L;
            row["prestige"] = 0L;
            row["hp"] = 30L;
            row["physical"] = 30L;
            row["coin"] = 0L;
            row["diamond"] = 0L;
            row["roleType"] = 1001L;
            row["petId"] = 0L;
            row["instrumentId"] = 0L;
            row["currentFightSongId"] = 0L;
            row = store.Insert(BmobUnity.UserTable, row);
            Hashtable answer = new Hashtable();
            answer["objectId"] = row["objectId"];
            answer["username"] = uname;
            answer["createdAt"] = row["createdAt"];
            return answer;
        }

        // RankManager.GetRankEndpoitByCloud: "results" is a JSON array text of {userName, userNick, score}, best first.
        public static object Rank(BmobStore store, IDictionary<string, object> p)
        {
            BmobQuery query = new BmobQuery();
            query.OrderByDescending("score");
            query.Limit(RankSize);
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (Dictionary<string, object> row in store.Select("GameScore", query))
            {
                Dictionary<string, object> item = new Dictionary<string, object>();
                item["userName"] = Text(row, "userName") ?? "";
                item["userNick"] = Text(row, "userNick") ?? "";
                item["score"] = Int(row, "score");
                list.Add(item);
            }
            Hashtable answer = new Hashtable();
            answer["results"] = JsonSerializer.Serialize(list);
            return answer;
        }

        // RankManager.GetMyRankCloud: userName. Answers rank (1 + players with a higher score) and score; 0 and 0
        // for a player without a GameScore row.
        public static object UserRank(BmobStore store, IDictionary<string, object> p)
        {
            List<Dictionary<string, object>> mine = store.Select("GameScore", Where("userName", Text(p, "userName")));
            Hashtable answer = new Hashtable();
            if (mine.Count == 0)
            {
                answer["rank"] = 0;
                answer["score"] = 0;
                return answer;
            }
            int score = Int(mine[mine.Count - 1], "score");
            int higher = 0;
            foreach (Dictionary<string, object> row in store.Table("GameScore"))
            {
                if (Int(row, "score") > score)
                {
                    higher++;
                }
            }
            answer["rank"] = higher + 1;
            answer["score"] = score;
            return answer;
        }

        // FightSongManager.OccupyFightSongByEndpoit: userName, userNick, id, score, roleId, equipId, award (output of
        // a round held), awardLimit, goodsId, all as text. The place is taken when it is free or the score beats the
        // holder's. The holder loses it (isRobbed), the taker's earlier place is given up, and each place given up
        // books its output up to now (see BookHeldOutput).
        public static object OccupyFightSong(BmobStore store, IDictionary<string, object> p)
        {
            string userName = Text(p, "userName");
            int id = Int(p, "id");
            int score = Int(p, "score");
            string now = BmobStore.Now();
            Hashtable answer = new Hashtable();

            List<Dictionary<string, object>> places = store.Select("FightSong", Where("id", id));
            Dictionary<string, object> place = places.Count > 0 ? places[places.Count - 1] : null;
            if (place != null && true.Equals(BmobStore.Column(place, "isOccupy")) && score <= Int(place, "score"))
            {
                answer["isOccupySuccess"] = false;
                return answer;
            }

            string holder = place != null && true.Equals(BmobStore.Column(place, "isOccupy")) ? Text(place, "userName") : null;
            if (holder != null && holder != userName)
            {
                foreach (Dictionary<string, object> row in store.Select("FightSongUser", Where("userName", holder).And(Where("id", id))))
                {
                    GiveUp(store, row, true);
                }
            }

            BmobQuery held = Where("userName", userName).And(Where("isOccupy", true));
            foreach (Dictionary<string, object> row in store.Select("FightSongUser", held))
            {
                int oldId = Int(row, "id");
                if (oldId == id)
                {
                    continue;
                }
                GiveUp(store, row, false);
                foreach (Dictionary<string, object> oldPlace in store.Select("FightSong", Where("id", oldId).And(Where("userName", userName))))
                {
                    store.Merge("FightSong", (string)oldPlace["objectId"], Columns("isOccupy", false));
                }
            }

            Dictionary<string, object> placeColumns = Columns(
                "id", (long)id, "userName", userName, "userNick", Text(p, "userNick"), "roleId", (long)Int(p, "roleId"),
                "equipId", (long)Int(p, "equipId"), "score", (long)score, "isOccupy", true, "beginTime", Date(now));
            if (place == null)
            {
                store.Insert("FightSong", placeColumns);
            }
            else
            {
                store.Merge("FightSong", (string)place["objectId"], placeColumns);
            }

            Dictionary<string, object> userColumns = Columns(
                "id", (long)id, "userName", userName, "userNick", Text(p, "userNick"), "isOccupy", true, "isRobbed", false,
                "roundAward", (long)Int(p, "award"), "awardLimit", (long)Int(p, "awardLimit"), "goodsId", (long)Int(p, "goodsId"),
                "beginTime", Date(now), "lastTime", Date(now));
            List<Dictionary<string, object>> mine = store.Select("FightSongUser", Where("userName", userName).And(Where("id", id)));
            if (mine.Count == 0)
            {
                userColumns["isPass"] = false;
                userColumns["awardAble"] = false;
                userColumns["award"] = 0L;
                store.Insert("FightSongUser", userColumns);
            }
            else
            {
                store.Merge("FightSongUser", (string)mine[mine.Count - 1]["objectId"], userColumns);
            }

            answer["isOccupySuccess"] = true;
            return answer;
        }

        // FightSongManager.TestEndpoit: userName, userNick, id, score, roleId, equipId. Sets the place to that holder.
        public static object ResetFightSong(BmobStore store, IDictionary<string, object> p)
        {
            int id = Int(p, "id");
            Dictionary<string, object> columns = Columns(
                "id", (long)id, "userName", Text(p, "userName"), "userNick", Text(p, "userNick"), "roleId", (long)Int(p, "roleId"),
                "equipId", (long)Int(p, "equipId"), "score", (long)Int(p, "score"), "isOccupy", true,
                "beginTime", Date(BmobStore.Now()));
            List<Dictionary<string, object>> places = store.Select("FightSong", Where("id", id));
            if (places.Count == 0)
            {
                store.Insert("FightSong", columns);
            }
            else
            {
                store.Merge("FightSong", (string)places[places.Count - 1]["objectId"], columns);
            }
            Hashtable answer = new Hashtable();
            answer["id"] = id;
            answer["userName"] = Text(p, "userName");
            return answer;
        }

        // RankManager.ResetWeekRankEndpoit: deletes the personal mails (EmailUser) whose endDate has passed.
        public static object ClearUnvalidUserEmail(BmobStore store, IDictionary<string, object> p)
        {
            string now = BmobStore.Now();
            List<string> expired = new List<string>();
            foreach (Dictionary<string, object> row in store.Table("EmailUser"))
            {
                string end = BmobValues.IsoOf(BmobStore.Column(row, "endDate"));
                if (end != null && string.CompareOrdinal(end, now) <= 0)
                {
                    expired.Add((string)row["objectId"]);
                }
            }
            foreach (string objectId in expired)
            {
                store.Remove("EmailUser", objectId);
            }
            Hashtable answer = new Hashtable();
            answer["deleted"] = expired.Count;
            return answer;
        }

        // A FightSongUser place is left: its output so far is booked into award.
        private static void GiveUp(BmobStore store, Dictionary<string, object> row, bool robbed)
        {
            Dictionary<string, object> columns = Output(row);
            columns["isOccupy"] = false;
            if (robbed)
            {
                columns["isRobbed"] = true;
            }
            store.Merge("FightSongUser", (string)row["objectId"], columns);
        }

        // The service's timed job, run before FightSongUser is read: every held place books its output up to now.
        public static void BookHeldOutput(BmobStore store)
        {
            foreach (Dictionary<string, object> row in store.Select("FightSongUser", Where("isOccupy", true)))
            {
                store.Merge("FightSongUser", (string)row["objectId"], Output(row));
            }
        }

        // A held place yields roundAward for each full round (FightSongInfoLocal.goodsNeedTime) since lastTime
        // (beginTime when unset); award stops at awardLimit when that is above 0. Answers award and the new lastTime.
        private static Dictionary<string, object> Output(Dictionary<string, object> row)
        {
            DateTime now = DateTime.ParseExact(BmobStore.Now(), BmobDate.Format, CultureInfo.InvariantCulture);
            string last = BmobValues.IsoOf(BmobStore.Column(row, "lastTime")) ?? BmobValues.IsoOf(BmobStore.Column(row, "beginTime"));
            DateTime from;
            if (last == null || !DateTime.TryParseExact(last, BmobDate.Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out from) || from > now)
            {
                from = now;
            }
            long rounds = (long)Math.Floor((now - from).TotalSeconds / OutputRoundSeconds);
            long award = Int(row, "award") + rounds * Int(row, "roundAward");
            int limit = Int(row, "awardLimit");
            if (limit > 0 && award > limit)
            {
                award = limit;
            }
            string booked = from.AddSeconds(rounds * OutputRoundSeconds).ToString(BmobDate.Format, CultureInfo.InvariantCulture);
            return Columns("award", award, "lastTime", Date(booked));
        }

        private static BmobQuery Where(string column, object value)
        {
            return new BmobQuery().WhereEqualTo(column, value);
        }

        private static Dictionary<string, object> Columns(params object[] pairs)
        {
            Dictionary<string, object> columns = new Dictionary<string, object>();
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                if (pairs[i + 1] != null)
                {
                    columns[(string)pairs[i]] = pairs[i + 1];
                }
            }
            return columns;
        }

        private static Dictionary<string, object> Date(string iso)
        {
            return Columns("__type", "Date", "iso", iso);
        }

        private static string Text(IDictionary<string, object> p, string key)
        {
            object value = BmobStore.Column(p, key);
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static int Int(IDictionary<string, object> p, string key)
        {
            object value = BmobStore.Column(p, key);
            if (BmobValues.IsNumber(value))
            {
                return Convert.ToInt32(value, CultureInfo.InvariantCulture);
            }
            int parsed;
            return int.TryParse(value as string, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed) ? parsed : 0;
        }
    }
}
