// Stand-in servers: the wire format. A client sends its packet classes' JSON, one per line; a
// server answers with one flat object per line, type first, every text escaped so that the
// client's flat reader can take it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace StandIn
{
    public static class Wire
    {
        /// <summary>
        /// A flat object from pairs of key and value; a value is text, a number, a bool or a list
        /// of texts.
        /// </summary>
        public static string Line(string type, params object[] pairs)
        {
            StringBuilder sb = new StringBuilder("{\"type\":\"" + Escape(type) + "\"");
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                sb.Append(",\"" + pairs[i] + "\":");
                IEnumerable<string> list = pairs[i + 1] as IEnumerable<string>;
                if (list != null && !(pairs[i + 1] is string))
                    sb.Append("[" + string.Join(",", list.Select(v => "\"" + Escape(v) + "\"")) + "]");
                else if (pairs[i + 1] is bool)
                    sb.Append((bool)pairs[i + 1] ? "\"true\"" : "\"false\"");
                else
                    sb.Append("\"" + Escape(Convert.ToString(pairs[i + 1])) + "\"");
            }
            return sb.Append("}").ToString();
        }

        public static string Escape(string s) { return Uri.EscapeDataString(s ?? string.Empty); }

        /// <summary>A packet as the client's classes write it; null when it is not JSON.</summary>
        public static JsonElement? Read(string line)
        {
            try
            {
                return JsonDocument.Parse(QuoteInnerQuotes(line)).RootElement.Clone();
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// The client's packets put texts between quotes as they are, so a quote inside a text (a
        /// chat line) is escaped here: a key ends at a quote before ':', a value at a quote before
        /// '}', ']' or ',' and the next key.
        /// </summary>
        private static string QuoteInnerQuotes(string json)
        {
            StringBuilder sb = new StringBuilder();
            Stack<char> open = new Stack<char>();
            bool inText = false, isKey = false;
            char last = ' ';
            for (int i = 0; i < json.Length; i++)
            {
                char c = json[i];
                if (!inText)
                {
                    if (c == '{' || c == '[') open.Push(c);
                    else if ((c == '}' || c == ']') && open.Count > 0) open.Pop();
                    else if (c == '"')
                    {
                        inText = true;
                        isKey = open.Count > 0 && open.Peek() == '{' && (last == '{' || last == ',');
                    }
                    sb.Append(c);
                    if (!char.IsWhiteSpace(c)) last = c;
                    continue;
                }
                string rest = json.Substring(i + 1).TrimStart();
                bool ends = c == '"' && (isKey ? rest.StartsWith(":")
                    : rest.StartsWith("}") || rest.StartsWith("]") || rest.StartsWith(",") && (open.Peek() == '[' || rest.Substring(1).TrimStart().StartsWith("\"")));
                // the client escapes nothing, so a backslash is the character itself
                if (c == '\\' || c == '"' && !ends) sb.Append('\\');
                sb.Append(c);
                if (ends)
                {
                    inText = false;
                    last = '"';
                }
            }
            return sb.ToString();
        }

        /// <summary>A text of the packet's "message" object, or of the packet itself.</summary>
        public static string Text(JsonElement packet, string key)
        {
            JsonElement message, value;
            if (packet.TryGetProperty("message", out message) && message.ValueKind == JsonValueKind.Object && message.TryGetProperty(key, out value)
                || packet.TryGetProperty(key, out value))
            {
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            }
            return string.Empty;
        }

        public static List<string> List(JsonElement packet, string key)
        {
            JsonElement message, value;
            if (packet.TryGetProperty("message", out message) && message.TryGetProperty(key, out value) && value.ValueKind == JsonValueKind.Array)
                return value.EnumerateArray().Select(v => v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText()).ToList();
            return new List<string>();
        }
    }
}
