// Stand-in for the Bmob cloud SDK's query builder (cn.bmob.io.BmobQuery), evaluated by the in-process server.
using System;
using System.Collections.Generic;
using System.Linq;

namespace cn.bmob.io
{
    // Every method changes this query and returns it. And/Or join this query's own conditions with the arguments.
    public class BmobQuery
    {
        public const int DefaultLimit = 100;
        public const int MaxLimit = 1000;

        private Dictionary<string, object> where = new Dictionary<string, object>();
        private List<BmobQuery> ands = new List<BmobQuery>();
        private List<BmobQuery> ors = new List<BmobQuery>();
        private List<string> order = new List<string>();
        private int limit = -1;
        private bool count;

        /// <summary>
        /// Only equality conditions can be added in this stub. The SDK's BmobQuery also offers
        /// comparison and containment conditions, such as WhereGreaterThan and WhereContainedIn.
        /// </summary>
        public BmobQuery WhereEqualTo(string column, object value)
        {
            where[column] = BmobValues.ToPlain(value);
            return this;
        }

        public BmobQuery And(params BmobQuery[] queries)
        {
            AddAll(ands, queries);
            return this;
        }

        public BmobQuery Or(params BmobQuery[] queries)
        {
            AddAll(ors, queries);
            return this;
        }

        // Comma-separated columns; a leading '-' sorts that column descending.
        public BmobQuery OrderBy(string columns)
        {
            foreach (string key in (columns ?? "").Split(','))
            {
                if (key.Trim().Length > 0)
                {
                    order.Add(key.Trim());
                }
            }
            return this;
        }

        public BmobQuery OrderByDescending(string column)
        {
            return OrderBy("-" + column);
        }

        public BmobQuery Limit(int value)
        {
            limit = value;
            return this;
        }

        // Asks for the number of matching rows together with the results.
        public BmobQuery Count()
        {
            count = true;
            return this;
        }

        internal bool WantsCount
        {
            get { return count; }
        }

        // A copy taken when a request is sent, so later changes to the caller's query do not reach it.
        internal BmobQuery Clone()
        {
            BmobQuery copy = new BmobQuery();
            copy.where = new Dictionary<string, object>(where);
            copy.ands = ands.Select(q => q.Clone()).ToList();
            copy.ors = ors.Select(q => q.Clone()).ToList();
            copy.order = new List<string>(order);
            copy.limit = limit;
            copy.count = count;
            return copy;
        }

        /// <summary>
        /// The rows are tested here in process against the conditions built above. The SDK instead
        /// sends the query to the Bmob REST service, which does the filtering on its side.
        /// </summary>
        public bool Matches(IDictionary<string, object> row)
        {
            bool own = true;
            foreach (KeyValuePair<string, object> condition in where)
            {
                object value;
                row.TryGetValue(condition.Key, out value);
                if (!BmobValues.Same(value, condition.Value))
                {
                    own = false;
                    break;
                }
            }
            if (own)
            {
                foreach (BmobQuery q in ands)
                {
                    if (!q.Matches(row))
                    {
                        own = false;
                        break;
                    }
                }
            }
            if (ors.Count == 0)
            {
                return own;
            }
            // With no conditions of its own, an Or query means "any of the arguments".
            if (own && (where.Count > 0 || ands.Count > 0))
            {
                return true;
            }
            foreach (BmobQuery q in ors)
            {
                if (q.Matches(row))
                {
                    return true;
                }
            }
            return false;
        }

        // The matching rows in order, one page of them (Limit: 100 by default, 1000 at most).
        public List<Dictionary<string, object>> Apply(IEnumerable<Dictionary<string, object>> rows, out int total)
        {
            List<Dictionary<string, object>> found = rows.Where(r => Matches(r)).ToList();
            total = found.Count;
            IEnumerable<Dictionary<string, object>> sorted = found;
            IOrderedEnumerable<Dictionary<string, object>> ordered = null;
            foreach (string key in order)
            {
                bool descending = key.StartsWith("-", StringComparison.Ordinal);
                string column = descending ? key.Substring(1) : key;
                Func<Dictionary<string, object>, object> pick = r =>
                {
                    object v;
                    return r.TryGetValue(column, out v) ? v : null;
                };
                IComparer<object> comparer = Comparer<object>.Create(BmobValues.Compare);
                if (ordered == null)
                {
                    ordered = descending ? found.OrderByDescending(pick, comparer) : found.OrderBy(pick, comparer);
                }
                else
                {
                    ordered = descending ? ordered.ThenByDescending(pick, comparer) : ordered.ThenBy(pick, comparer);
                }
            }
            if (ordered != null)
            {
                sorted = ordered;
            }
            int take = limit < 0 ? DefaultLimit : Math.Min(limit, MaxLimit);
            return sorted.Take(take).ToList();
        }

        private static void AddAll(List<BmobQuery> list, BmobQuery[] queries)
        {
            if (queries == null)
            {
                return;
            }
            foreach (BmobQuery q in queries)
            {
                if (q != null)
                {
                    list.Add(q);
                }
            }
        }
    }
}
