// Stand-in for the SimpleJSON library: a JSON parser, node tree and writer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            var p = new Parser { s = text };
            var n = p.Value();
            p.Ws();
            if (p.i < text.Length)
            {
                throw new FormatException("JSON: extra text at " + p.i);
            }
            return n;
        }

        class Parser
        {
            public string s;
            public int i;

            public void Ws()
            {
                while (i < s.Length && char.IsWhiteSpace(s[i]))
                {
                    i++;
                }
            }

            char Next()
            {
                Ws();
                if (i >= s.Length)
                {
                    throw new FormatException("JSON: unexpected end");
                }
                return s[i];
            }

            void Expect(char c)
            {
                if (Next() != c)
                {
                    throw new FormatException("JSON: '" + c + "' expected at " + i);
                }
                i++;
            }

            public JSONNode Value()
            {
                char c = Next();
                if (c == '{')
                {
                    i++;
                    var o = new JSONClass();
                    if (Next() == '}')
                    {
                        i++;
                        return o;
                    }
                    do
                    {
                        Next();
                        // The key must be quoted; an unquoted key throws FormatException here,
                        // while SimpleJSON's lenient parser reads it as text.
                        string k = Str();
                        Expect(':');
                        o[k] = Value();
                    } while (Sep('}'));
                    return o;
                }
                if (c == '[')
                {
                    i++;
                    var a = new JSONArray();
                    if (Next() == ']')
                    {
                        i++;
                        return a;
                    }
                    do
                    {
                        a.Add(Value());
                    } while (Sep(']'));
                    return a;
                }
                if (c == '"')
                {
                    return new JSONData(Str());
                }
                // A bare word is accepted only as null, true, false or a number here; SimpleJSON's
                // own parser also takes unquoted text.
                int st = i;
                while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "+-.".IndexOf(s[i]) >= 0))
                {
                    i++;
                }
                string w = s.Substring(st, i - st);
                if (w == "null")
                {
                    return new JSONData(null);
                }
                if (w == "true" || w == "false" || double.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                {
                    return new JSONData(w, true);
                }
                throw new FormatException("JSON: bad value at " + st);
            }

            bool Sep(char end)
            {
                char c = Next();
                i++;
                if (c == ',')
                {
                    return true;
                }
                if (c != end)
                {
                    throw new FormatException("JSON: ',' or '" + end + "' expected at " + (i - 1));
                }
                return false;
            }

            string Str()
            {
                if (s[i] != '"')
                {
                    throw new FormatException("JSON: string expected at " + i);
                }
                var b = new StringBuilder();
                for (i++; ; i++)
                {
                    if (i >= s.Length)
                    {
                        throw new FormatException("JSON: unterminated string");
                    }
                    char c = s[i];
                    if (c == '"')
                    {
                        i++;
                        return b.ToString();
                    }
                    if (c == '\\')
                    {
                        c = s[++i];
                        int k = "nrtbf".IndexOf(c);
                        if (k >= 0)
                        {
                            c = "\n\r\t\b\f"[k];
                        }
                        else if (c == 'u')
                        {
                            c = (char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber);
                            i += 4;
                        }
                    }
                    b.Append(c);
                }
            }
        }
    }

    public abstract class JSONNode
    {
        /// <summary>
        /// Indexing a plain value by key gives a lazy node that equals null and reads as 0 or
        /// false. SimpleJSON's base indexers give null instead, so n["a"].AsInt does not throw
        /// here.
        /// </summary>
        public virtual JSONNode this[string key]
        {
            get { return new JSONLazy(this, key); }
            set { }
        }

        public virtual JSONNode this[int index]
        {
            get { return new JSONLazy(null, null); }
        }

        public virtual int Count { get { return 0; } }
        public virtual IEnumerable<string> Keys { get { return new string[0]; } }
        public virtual string Value { get { return null; } }
        public virtual JSONArray AsArray { get { return this as JSONArray ?? new JSONArray(); } }

        internal virtual bool IsNull { get { return false; } }
        internal virtual void Set(JSONNode v) { }
        internal virtual void Put(string key, JSONNode v) { }

        public double AsDouble
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
        }

        public float AsFloat
        {
            get { return (float)AsDouble; }
        }

        public int AsInt
        {
            // Truncates decimal text, so "2.7" gives 2, where SimpleJSON parses an int and gives 0
            // for it.
            get { return (int)AsDouble; }
            set { Set(new JSONData(value.ToString(CultureInfo.InvariantCulture), true)); }
        }

        public bool AsBool
        {
            get
            {
                bool b;
                // Other text counts as true only when it reads as a non-zero number, so "0" and
                // "abc" give false. SimpleJSON counts any non-empty text as true.
                return bool.TryParse(Value, out b) ? b : AsDouble != 0;
            }
            set { Set(new JSONData(value ? "true" : "false", true)); }
        }

        public static explicit operator string(JSONNode n)
        {
            return n is null ? null : n.Value;
        }

        public static implicit operator JSONNode(string s)
        {
            return new JSONData(s);
        }

        static bool Nullish(object o)
        {
            return o is null || (o is JSONNode n && n.IsNull);
        }

        public static bool operator ==(JSONNode a, object b)
        {
            return ReferenceEquals(a, b) || (Nullish(a) && Nullish(b));
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            return this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        internal static string Quote(string s)
        {
            var b = new StringBuilder("\"");
            foreach (char c in s)
            {
                int k = "\"\\\n\r\t".IndexOf(c);
                if (k >= 0)
                {
                    b.Append('\\').Append("\"\\nrt"[k]);
                }
                else if (c < ' ')
                {
                    b.Append("\\u").Append(((int)c).ToString("x4"));
                }
                else
                {
                    b.Append(c);
                }
            }
            return b.Append('"').ToString();
        }
    }

    public class JSONData : JSONNode
    {
        string value;
        bool raw;

        public JSONData(string s) : this(s, false) { }

        internal JSONData(string s, bool raw)
        {
            value = s;
            this.raw = raw;
        }

        public override string Value { get { return value; } }
        internal override bool IsNull { get { return value == null; } }

        internal override void Set(JSONNode v)
        {
            var d = (JSONData)v;
            value = d.value;
            raw = d.raw;
        }

        public override string ToString()
        {
            return value == null ? "null" : raw ? value : Quote(value);
        }
    }

    sealed class JSONLazy : JSONNode
    {
        JSONNode parent;
        string key;

        internal JSONLazy(JSONNode parent, string key)
        {
            this.parent = parent;
            this.key = key;
        }

        internal override bool IsNull { get { return true; } }

        internal override void Set(JSONNode v)
        {
            if (parent is not null)
            {
                parent.Put(key, v);
            }
        }

        public override JSONNode this[string k]
        {
            get { return new JSONLazy(this, k); }
            set { Put(k, value); }
        }

        internal override void Put(string k, JSONNode v)
        {
            var o = new JSONClass();
            o[k] = v;
            Set(o);
        }

        public override string ToString()
        {
            return "null";
        }
    }

    public class JSONClass : JSONNode
    {
        List<KeyValuePair<string, JSONNode>> items = new List<KeyValuePair<string, JSONNode>>();

        public override JSONNode this[string key]
        {
            get
            {
                int i = Find(key);
                return i < 0 ? new JSONLazy(this, key) : items[i].Value;
            }
            set { Put(key, value); }
        }

        int Find(string key)
        {
            return items.FindIndex(p => p.Key == key);
        }

        internal override void Put(string key, JSONNode v)
        {
            var p = new KeyValuePair<string, JSONNode>(key, v ?? new JSONData(null));
            int i = Find(key);
            if (i < 0)
            {
                items.Add(p);
            }
            else
            {
                items[i] = p;
            }
        }

        public override int Count { get { return items.Count; } }
        public override IEnumerable<string> Keys { get { return items.ConvertAll(p => p.Key); } }

        public override string ToString()
        {
            return "{" + string.Join(",", items.ConvertAll(p => Quote(p.Key) + ":" + p.Value)) + "}";
        }
    }

    public class JSONArray : JSONNode
    {
        List<JSONNode> items = new List<JSONNode>();

        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : new JSONLazy(this, null); }
        }

        public void Add(JSONNode n)
        {
            items.Add(n ?? new JSONData(null));
        }

        internal override void Put(string key, JSONNode v)
        {
            Add(v);
        }

        public override int Count { get { return items.Count; } }

        public override string ToString()
        {
            return "[" + string.Join(",", items.ConvertAll(n => n.ToString())) + "]";
        }
    }
}
