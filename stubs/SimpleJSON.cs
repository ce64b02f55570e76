// Stand-in for the SimpleJSON parser: the parsing is handed to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public class JSONNode
    {
        internal JsonElement element;
    }

    public static class JSON
    {
        public static JSONNode Parse(string aJSON) => new JSONNode { element = JsonDocument.Parse(aJSON).RootElement };
    }
}
