// Test helper: a returning player with the given balances, started through the client's own start
// up to the home screen.
using System;
using System.Collections.Generic;
using cn.bmob.api;
using cn.bmob.io;
using UnityEngine;

namespace Game.Tests
{
    public static class Home
    {
        public const string UserName = "device-1";

        // Seeds the player's _User and role rows with these balances, then starts the client.
        public static void Enter(int coin, int diamond, int physical = 30)
        {
            World.ReturningPlayer(coin, diamond, physical: physical);
            World.StartAtHome();
        }

        // An item row of the player: BackpackInfo, or BoxInfo for keys.
        public static void Own(string table, int id, int count)
        {
            Dictionary<string, object> row = new Dictionary<string, object>();
            row[table == "BoxInfo" ? "userName" : "username"] = UserName;
            row["id"] = (long)id;
            row["count"] = (long)count;
            if (table == "BoxInfo")
            {
                row["type"] = 0L;
            }
            BmobStore.Current.Insert(table, row);
        }

        public static UserInfo User
        {
            get { return LoginManager.Instance.userInfo; }
        }

        public static Dictionary<string, object> UserRow()
        {
            return BmobStore.Current.Select("_User", new BmobQuery().WhereEqualTo("username", UserName))[0];
        }

        public static long Column(string table, string column, Func<Dictionary<string, object>, bool> where)
        {
            foreach (Dictionary<string, object> r in BmobStore.Current.Table(table))
            {
                if (where(r))
                {
                    return Convert.ToInt64(BmobStore.Column(r, column));
                }
            }
            return -1;
        }

        // The count column of an item's row (-1 when there is none).
        public static long Count(string table, int id)
        {
            return Column(table, "count", r => Convert.ToInt64(r["id"]) == id);
        }

        public static void Click(string path)
        {
            if (Host.Commands.Find(path) == null)
            {
                throw new InvalidOperationException("no active object " + path);
            }
            Host.Commands.Click(path, System.IO.TextWriter.Null);
            FrameLoop.Step();
        }
    }
}
