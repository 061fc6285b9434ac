// Stand-in for the JSONObject plug-in (a small JSON object class); the parsing is System.Text.Json's.
using System.Collections.Generic;
using System.Text.Json.Nodes;

public class JSONObject
{
	readonly JsonNode node;

	// A string value's text; for a number or bool, its JSON text; else null.
	public string str;

	public JSONObject() { node = new JsonObject(); }
	public JSONObject(string json) : this(JsonNode.Parse(json)) { }

	JSONObject(JsonNode n)
	{
		node = n;
		if (n is JsonValue v) str = v.TryGetValue(out string s) ? s : v.ToJsonString();
	}

	public JSONObject GetField(string name)
	{
		return node is JsonObject o && o.TryGetPropertyValue(name, out JsonNode v) ? new JSONObject(v) : null;
	}

	public void AddField(string name, string val) { ((JsonObject)node)[name] = val; }
	public void AddField(string name, int val) { ((JsonObject)node)[name] = val; }

	// Each field as text: a string as it is, any other value as its JSON text.
	public Dictionary<string, string> ToDictionary()
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		if (node is JsonObject o)
			foreach (KeyValuePair<string, JsonNode> p in o)
				d[p.Key] = new JSONObject(p.Value).str ?? p.Value?.ToJsonString();
		return d;
	}

	public override string ToString() { return node == null ? "null" : node.ToJsonString(); }

	public string print() { return ToString(); }
}
