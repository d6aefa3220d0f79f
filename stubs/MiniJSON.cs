// Stand-in for the MiniJSON helper (not its code): jsonDecode hands the parsing to
// System.Text.Json and returns ArrayList / Hashtable / double / string / bool / null,
// or null when the text is not valid JSON.
using System.Collections;
using System.Text.Json;

public class MiniJSON {
	public static object jsonDecode(string json) {
		if (json == null) return null;
		try {
			using (JsonDocument doc = JsonDocument.Parse(json)) return convert(doc.RootElement);
		} catch (JsonException) {
			return null;
		}
	}

	private static object convert(JsonElement e) {
		switch (e.ValueKind) {
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = convert(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(convert(item));
				return list;
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
