// Stand-in for the JSONObject library for Unity: parses for real, handing on to System.Text.Json.
// Text that is not JSON gives a NULL object, as the library does.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public float n;
	public string str;
	public bool b;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();

	public JSONObject(string json)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				Fill(document.RootElement);
		}
		catch (JsonException)
		{
			type = Type.NULL;
		}
	}

	JSONObject(JsonElement element)
	{
		Fill(element);
	}

	void Fill(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty property in element.EnumerateObject())
				{
					keys.Add(property.Name);
					list.Add(new JSONObject(property.Value));
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(new JSONObject(item));
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = element.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = (float)element.GetDouble();
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = element.GetBoolean();
				break;
		}
	}

	/// <summary>Null when the object has no such field.</summary>
	public JSONObject GetField(string name)
	{
		int index = keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}
}
