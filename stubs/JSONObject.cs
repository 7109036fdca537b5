// Stand-in for the outside JSONObject class that GameSettings calls: only the members it uses.
// Parsing and printing hand on to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public bool b;
	public long i;
	public float n;
	public string str;

	public JSONObject(Type t) { type = t; }
	public JSONObject(string json) : this(JsonDocument.Parse(json).RootElement) { }

	JSONObject(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				foreach (JsonProperty p in e.EnumerateObject()) AddField(p.Name, new JSONObject(p.Value));
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				foreach (JsonElement v in e.EnumerateArray()) list.Add(new JSONObject(v));
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				n = (float)e.GetDouble();
				i = e.TryGetInt64(out long whole) ? whole : (long)n;
				break;
			case JsonValueKind.True:
			case JsonValueKind.False:
				type = Type.BOOL;
				b = e.GetBoolean();
				break;
			default:
				type = Type.NULL;
				break;
		}
	}

	public void AddField(string name, bool value) { AddField(name, new JSONObject(Type.BOOL) { b = value }); }
	public void AddField(string name, long value) { AddField(name, new JSONObject(Type.NUMBER) { i = value, n = value }); }
	void AddField(string name, JSONObject value)
	{
		keys.Add(name);
		list.Add(value);
	}

	public string Print(bool pretty)
	{
		MemoryStream stream = new MemoryStream();
		using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = pretty })) Write(writer);
		return Encoding.UTF8.GetString(stream.ToArray());
	}

	void Write(Utf8JsonWriter w)
	{
		switch (type)
		{
			case Type.OBJECT:
				w.WriteStartObject();
				for (int k = 0; k < list.Count; k++)
				{
					w.WritePropertyName(keys[k]);
					list[k].Write(w);
				}
				w.WriteEndObject();
				break;
			case Type.ARRAY:
				w.WriteStartArray();
				foreach (JSONObject o in list) o.Write(w);
				w.WriteEndArray();
				break;
			case Type.STRING: w.WriteStringValue(str); break;
			case Type.NUMBER:
				if (i == n) w.WriteNumberValue(i);
				else w.WriteNumberValue(n);
				break;
			case Type.BOOL: w.WriteBooleanValue(b); break;
			default: w.WriteNullValue(); break;
		}
	}
}
