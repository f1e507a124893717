// Stand-in for System.Json (JsonValue): a loose JSON tree parsed with Newtonsoft.Json. As in
// System.Json, an object's indexer throws for a missing key, a JSON null reads as null, and the
// primitives convert explicitly to the CLR types the callers cast to.
using System;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace System.Json
{
    public class JsonValue
    {
        readonly JToken token;

        JsonValue(JToken token) { this.token = token; }

        static JsonValue Wrap(JToken token) => token == null || token.Type == JTokenType.Null ? null : new JsonValue(token);

        // System.Json keeps date-like strings as strings (no date conversion, as Newtonsoft would do).
        public static JsonValue Parse(string json) => Wrap(JToken.ReadFrom(new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None }));

        public int Count => token is JContainer c ? c.Count : 0;

        public JsonValue this[string key]
        {
            get
            {
                if (!(token is JObject o) || !o.TryGetValue(key, out var value))
                    throw new System.Collections.Generic.KeyNotFoundException(key);
                return Wrap(value);
            }
        }

        public JsonValue this[int index] => Wrap(((JArray)token)[index]);

        public override string ToString() => token.ToString(Newtonsoft.Json.Formatting.None);

        public override bool Equals(object obj) => obj is JsonValue v && JToken.DeepEquals(token, v.token);
        public override int GetHashCode() => token.ToString().GetHashCode();

        public static bool operator ==(JsonValue a, JsonValue b) => ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        public static bool operator !=(JsonValue a, JsonValue b) => !(a == b);

        static IConvertible Primitive(JsonValue v) => (IConvertible)((JValue)v.token).Value;

        public static implicit operator JsonValue(int value) => new JsonValue(new JValue(value));
        public static explicit operator int(JsonValue v) => Primitive(v).ToInt32(CultureInfo.InvariantCulture);
        public static explicit operator short(JsonValue v) => Primitive(v).ToInt16(CultureInfo.InvariantCulture);
        public static explicit operator string(JsonValue v) => v == null ? null : Primitive(v).ToString(CultureInfo.InvariantCulture);
    }
}
