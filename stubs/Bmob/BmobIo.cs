// Stand-in for the Bmob cloud SDK's data types (cn.bmob.io): table rows, typed values and the writer/reader pair.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace cn.bmob.io
{
    public interface IBmobValue<T>
    {
        T Get();
    }

    // A value that writes itself as a nested object (dates, files, rows).
    public interface IBmobWritable
    {
        void write(BmobOutput output, Boolean all);
    }

    public class BmobInt : IBmobValue<int>
    {
        private readonly int value;

        public BmobInt(int value)
        {
            this.value = value;
        }

        public int Get()
        {
            return value;
        }

        public static implicit operator BmobInt(int value)
        {
            return new BmobInt(value);
        }

        public override string ToString()
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }

    public class BmobBoolean : IBmobValue<bool>
    {
        private readonly bool value;

        public BmobBoolean(bool value)
        {
            this.value = value;
        }

        public bool Get()
        {
            return value;
        }

        public static implicit operator BmobBoolean(bool value)
        {
            return new BmobBoolean(value);
        }

        public override string ToString()
        {
            return value.ToString();
        }
    }

    // A date column; iso is the server's text form "yyyy-MM-dd HH:mm:ss".
    public class BmobDate : IBmobWritable
    {
        public const string Format = "yyyy-MM-dd HH:mm:ss";

        public BmobDate(DateTime date)
        {
            iso = date.ToString(Format, CultureInfo.InvariantCulture);
        }

        internal BmobDate(string iso)
        {
            this.iso = iso;
        }

        public string iso { get; private set; }

        public static implicit operator BmobDate(DateTime date)
        {
            return new BmobDate(date);
        }

        public virtual void write(BmobOutput output, Boolean all)
        {
            output.Put("__type", "Date");
            output.Put("iso", iso);
        }

        public override string ToString()
        {
            return iso;
        }
    }

    public class BmobFile : IBmobWritable
    {
        public string filename { get; set; }

        public string url { get; set; }

        public virtual void write(BmobOutput output, Boolean all)
        {
            output.Put("__type", "File");
            output.Put("filename", filename);
            output.Put("url", url);
        }

        public override string ToString()
        {
            return url;
        }
    }

    // One row of a table. Subclasses put their columns in write and read them back in readFields.
    public abstract class BmobTable : IBmobWritable
    {
        public string objectId { get; set; }

        public string createdAt { get; set; }

        public string updatedAt { get; set; }

        // The system columns are not written: the server owns them.
        public virtual void write(BmobOutput output, Boolean all)
        {
        }

        public virtual void readFields(BmobInput input)
        {
            objectId = input.getString("objectId");
            createdAt = input.getString("createdAt");
            updatedAt = input.getString("updatedAt");
        }
    }

    // The _User table's row. sessionToken is given by Login only.
    public class BmobUser : BmobTable
    {
        public string username { get; set; }

        public string password { get; set; }

        public string email { get; set; }

        public string sessionToken { get; set; }

        public override void write(BmobOutput output, Boolean all)
        {
            base.write(output, all);
            output.Put("username", username);
            output.Put("password", password);
            output.Put("email", email);
        }

        public override void readFields(BmobInput input)
        {
            base.readFields(input);
            username = input.getString("username");
            email = input.getString("email");
        }
    }

    // Collects the columns that write() puts, as plain JSON values. A null value is not put.
    public class BmobOutput
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        internal Dictionary<string, object> Data
        {
            get { return data; }
        }

        public void Put(string key, string value)
        {
            if (value != null)
            {
                data[key] = value;
            }
        }

        public void Put(string key, int value)
        {
            data[key] = (long)value;
        }

        public void Put<T>(string key, IBmobValue<T> value)
        {
            if (value != null)
            {
                data[key] = BmobValues.ToPlain(value.Get());
            }
        }

        public void Put(string key, IBmobWritable value)
        {
            if (value != null)
            {
                data[key] = Of(value, true);
            }
        }

        // The columns of a writable as a dictionary of plain values.
        internal static Dictionary<string, object> Of(IBmobWritable value, bool all)
        {
            BmobOutput output = new BmobOutput();
            value.write(output, all);
            return output.data;
        }
    }

    // Reads the columns of one row. A column never written reads as null.
    public class BmobInput
    {
        private readonly IDictionary<string, object> row;

        public BmobInput(IDictionary<string, object> row)
        {
            this.row = row ?? new Dictionary<string, object>();
        }

        private object Value(string key)
        {
            object value;
            return key != null && row.TryGetValue(key, out value) ? value : null;
        }

        public string getString(string key)
        {
            object value = Value(key);
            if (value == null || value is IDictionary<string, object>)
            {
                return null;
            }
            if (value is string)
            {
                return (string)value;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public BmobInt getInt(string key)
        {
            object value = Value(key);
            if (BmobValues.IsNumber(value))
            {
                return new BmobInt(Convert.ToInt32(value, CultureInfo.InvariantCulture));
            }
            int parsed;
            if (value is string && int.TryParse((string)value, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed))
            {
                return new BmobInt(parsed);
            }
            return null;
        }

        public BmobBoolean getBoolean(string key)
        {
            object value = Value(key);
            if (value is bool)
            {
                return new BmobBoolean((bool)value);
            }
            bool parsed;
            if (value is string && bool.TryParse((string)value, out parsed))
            {
                return new BmobBoolean(parsed);
            }
            return null;
        }

        public BmobDate getDate(string key)
        {
            string iso = BmobValues.IsoOf(Value(key));
            return iso == null ? null : new BmobDate(iso);
        }

        public BmobFile getFile(string key)
        {
            object value = Value(key);
            IDictionary<string, object> file = value as IDictionary<string, object>;
            if (file != null)
            {
                BmobInput input = new BmobInput(file);
                BmobFile result = new BmobFile();
                result.filename = input.getString("filename");
                result.url = BmobFileHost.Resolve(input.getString("url"));
                return result;
            }
            if (value is string)
            {
                BmobFile result = new BmobFile();
                result.url = BmobFileHost.Resolve((string)value);
                return result;
            }
            return null;
        }
    }

    // The parameters of a cloud function call.
    public class BmobKV : Dictionary<string, object>
    {
        public BmobKV Put(string key, object value)
        {
            this[key] = value;
            return this;
        }
    }

    // Plain JSON values as the store keeps them: string, long, double, bool, nested dictionaries and lists.
    internal static class BmobValues
    {
        public static bool IsNumber(object value)
        {
            return value is long || value is int || value is double || value is float || value is short
                || value is byte || value is decimal || value is uint || value is ulong;
        }

        public static object ToPlain(object value)
        {
            if (value == null || value is string || value is bool || value is long || value is double)
            {
                return value;
            }
            if (value is int || value is short || value is byte || value is uint)
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            if (value is float || value is decimal)
            {
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }
            if (value is BmobInt)
            {
                return (long)((BmobInt)value).Get();
            }
            if (value is BmobBoolean)
            {
                return ((BmobBoolean)value).Get();
            }
            if (value is DateTime)
            {
                return BmobOutput.Of(new BmobDate((DateTime)value), true);
            }
            if (value is IBmobWritable)
            {
                return BmobOutput.Of((IBmobWritable)value, true);
            }
            return value.ToString();
        }

        // The iso text of a date value (a {"__type":"Date","iso":...} object, a BmobDate, a DateTime or a text).
        public static string IsoOf(object value)
        {
            IDictionary<string, object> dict = value as IDictionary<string, object>;
            if (dict != null)
            {
                object iso;
                return dict.TryGetValue("iso", out iso) ? iso as string : null;
            }
            if (value is BmobDate)
            {
                return ((BmobDate)value).iso;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(BmobDate.Format, CultureInfo.InvariantCulture);
            }
            return value as string;
        }

        public static bool IsDate(object value)
        {
            IDictionary<string, object> dict = value as IDictionary<string, object>;
            object type;
            return dict != null && dict.TryGetValue("__type", out type) && "Date".Equals(type);
        }

        public static bool Same(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null && b == null;
            }
            if (IsNumber(a) && IsNumber(b))
            {
                return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
            }
            if (IsDate(a) || IsDate(b))
            {
                return IsoOf(a) != null && IsoOf(a) == IsoOf(b);
            }
            return a.Equals(b);
        }

        // Order for sorting: missing values first, then numbers, bools, texts (dates by their iso text).
        public static int Compare(object a, object b)
        {
            if (a == null || b == null)
            {
                return a == null ? (b == null ? 0 : -1) : 1;
            }
            if (IsNumber(a) && IsNumber(b))
            {
                return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
            }
            if (a is bool && b is bool)
            {
                return ((bool)a).CompareTo((bool)b);
            }
            string sa = IsDate(a) ? IsoOf(a) : Convert.ToString(a, CultureInfo.InvariantCulture);
            string sb = IsDate(b) ? IsoOf(b) : Convert.ToString(b, CultureInfo.InvariantCulture);
            return string.CompareOrdinal(sa, sb);
        }
    }
}
