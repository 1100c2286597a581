// Stand-in for the Prime31 MiniJSON helper: JSON text of objects and Hashtables, handed on to System.Text.Json. Not the real plugin.
using System.Collections;
using System.Text.Json;

public static class MiniJSON
{
	// JSON text of a value: Hashtable/ArrayList/Dictionary/List and plain objects (their public properties).
	public static string jsonEncode(object json)
	{
		return JsonSerializer.Serialize(Plain(json));
	}

	// Hashtable keys become strings (JSON object keys are text).
	static object Plain(object value)
	{
		IDictionary dictionary = value as IDictionary;
		if (dictionary != null)
		{
			System.Collections.Generic.Dictionary<string, object> plain = new System.Collections.Generic.Dictionary<string, object>();
			foreach (DictionaryEntry entry in dictionary)
				plain[entry.Key.ToString()] = Plain(entry.Value);
			return plain;
		}
		if (value is IEnumerable && !(value is string))
		{
			System.Collections.Generic.List<object> plain = new System.Collections.Generic.List<object>();
			foreach (object item in (IEnumerable)value)
				plain.Add(Plain(item));
			return plain;
		}
		return value;
	}
}

public static class MiniJSONExtensions
{
	public static string toJson(this Hashtable obj)
	{
		return MiniJSON.jsonEncode(obj);
	}
}
