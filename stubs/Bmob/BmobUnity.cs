// Stand-in for the Bmob cloud SDK's client component (cn.bmob.api.BmobUnity): each request is sent when called and
// answered by the in-process server (BmobStore, BmobCloud) in a later frame, never inside the call.
using System;
using System.Collections.Generic;
using System.Globalization;
using cn.bmob.exception;
using cn.bmob.http;
using cn.bmob.io;
using cn.bmob.response;
using UnityEngine;

namespace cn.bmob.api
{
    public class BmobUnity : MonoBehaviour
    {
        public const string UserTable = "_User";

        public void Find<T>(string tableName, BmobQuery query, BmobCallback<QueryCallbackData<T>> callback) where T : BmobTable, new()
        {
            BmobQuery sent = query == null ? new BmobQuery() : query.Clone();
            Answer(callback, () =>
            {
                // Querying this table first runs BmobCloud.BookHeldOutput on the store, a step the
                // real SDK does not take, since it only sends the query to the cloud.
                if (tableName == "FightSongUser")
                {
                    BmobCloud.BookHeldOutput(BmobStore.Current);
                }
                int total;
                List<Dictionary<string, object>> rows = BmobStore.Current.Select(tableName, sent, out total);
                QueryCallbackData<T> data = new QueryCallbackData<T>();
                data.results = new List<T>();
                foreach (Dictionary<string, object> row in rows)
                {
                    data.results.Add(BmobStore.Read<T>(row));
                }
                if (sent.WantsCount)
                {
                    data.count = total;
                }
                return data;
            });
        }

        public void Create(string tableName, BmobTable data, BmobCallback<CreateCallbackData> callback)
        {
            Dictionary<string, object> fields = Fields(data, true);
            Answer(callback, () =>
            {
                Dictionary<string, object> row = BmobStore.Current.Insert(tableName, fields);
                CreateCallbackData result = new CreateCallbackData();
                result.objectId = (string)row["objectId"];
                result.createdAt = (string)row["createdAt"];
                return result;
            });
        }

        public void Update(string tableName, string objectId, BmobTable data, BmobCallback<UpdateCallbackData> callback)
        {
            Dictionary<string, object> fields = Fields(data, false);
            Answer(callback, () => Merge(tableName, objectId, fields));
        }

        public void Delete(string tableName, string objectId, BmobCallback<DeleteCallbackData> callback)
        {
            Answer(callback, () =>
            {
                if (!BmobStore.Current.Remove(tableName, objectId))
                {
                    throw NotFound(tableName, objectId);
                }
                DeleteCallbackData result = new DeleteCallbackData();
                result.msg = "ok";
                return result;
            });
        }

        public void Login<T>(string username, string password, BmobCallback<T> callback) where T : BmobUser, new()
        {
            Answer(callback, () =>
            {
                BmobQuery query = new BmobQuery();
                query.WhereEqualTo("username", username);
                List<Dictionary<string, object>> rows = BmobStore.Current.Select(UserTable, query);
                if (rows.Count == 0 || !object.Equals(BmobStore.Column(rows[0], "password"), password))
                {
                    throw new BmobException("username or password incorrect.");
                }
                T user = BmobStore.Read<T>(rows[0]);
                user.sessionToken = BmobStore.Current.NewSession(user.objectId);
                return user;
            });
        }

        public void UpdateUser(string objectId, BmobUser data, string sessionToken, BmobCallback<UpdateCallbackData> callback)
        {
            Dictionary<string, object> fields = Fields(data, false);
            Answer(callback, () =>
            {
                if (BmobStore.Current.SessionOwner(sessionToken) != objectId)
                {
                    throw new BmobException("invalid session token.");
                }
                return Merge(UserTable, objectId, fields);
            });
        }

        public void Endpoint<T>(string eMethod, IDictionary<string, object> parameters, BmobCallback<EndPointCallbackData<T>> callback)
        {
            Dictionary<string, object> sent = new Dictionary<string, object>();
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> pair in parameters)
                {
                    sent[pair.Key] = BmobValues.ToPlain(pair.Value);
                }
            }
            Answer(callback, () =>
            {
                Func<BmobStore, IDictionary<string, object>, object> function;
                if (eMethod == null || !BmobCloud.Functions.TryGetValue(eMethod, out function))
                {
                    throw new BmobException("cloud function " + eMethod + " not found.");
                }
                object answer = function(BmobStore.Current, sent);
                EndPointCallbackData<T> result = new EndPointCallbackData<T>();
                if (answer is T)
                {
                    result.data = (T)answer;
                }
                return result;
            });
        }

        public void Endpoint<T>(string eMethod, BmobCallback<EndPointCallbackData<T>> callback)
        {
            Endpoint<T>(eMethod, null, callback);
        }

        public void Timestamp(BmobCallback<TimeStampCallbackData> callback)
        {
            Answer(callback, () =>
            {
                DateTime now = BmobStore.Clock();
                TimeStampCallbackData result = new TimeStampCallbackData();
                result.timestamp = new DateTimeOffset(now).ToUnixTimeSeconds();
                result.datetime = now.ToString(BmobDate.Format, CultureInfo.InvariantCulture);
                return result;
            });
        }

        private static Dictionary<string, object> Fields(BmobTable data, bool all)
        {
            return data == null ? new Dictionary<string, object>() : BmobOutput.Of(data, all);
        }

        private static UpdateCallbackData Merge(string tableName, string objectId, Dictionary<string, object> fields)
        {
            if (!BmobStore.Current.Merge(tableName, objectId, fields))
            {
                throw NotFound(tableName, objectId);
            }
            UpdateCallbackData result = new UpdateCallbackData();
            result.updatedAt = (string)BmobStore.Current.Get(tableName, objectId)["updatedAt"];
            return result;
        }

        private static BmobException NotFound(string tableName, string objectId)
        {
            return new BmobException("object not found for " + tableName + "/" + objectId + ".");
        }

        // The server's work and the callback run at the start of the next frame. Exceptions thrown by the
        // callback go to the frame loop, which logs them as Unity does.
        private static void Answer<TR>(BmobCallback<TR> callback, Func<TR> work)
        {
            FrameLoop.Post(() =>
            {
                TR result = default(TR);
                BmobException error = null;
                try
                {
                    result = work();
                }
                catch (BmobException e)
                {
                    error = e;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    error = new BmobException(e.Message);
                }
                if (callback != null)
                {
                    callback(result, error);
                }
            });
        }
    }
}
