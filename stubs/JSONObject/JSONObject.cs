// Stand-in for the JSONObject asset (global namespace): a small JSON tree, parsed and printed over System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	/// <summary>Values of an array or an object, in order.</summary>
	public List<JSONObject> list;
	/// <summary>Keys of an object, parallel to list.</summary>
	public List<string> keys;
	public string str;
	public float n;
	/// <summary>Exact value of a whole number (n alone loses digits above 2^24).</summary>
	public long i;
	public bool b;

	// True when the number is whole, so it prints (and reads back) exactly from i.
	private bool m_isInteger;

	/// <summary>A null-typed object.</summary>
	public JSONObject() { }

	public JSONObject(Type t)
	{
		type = t;
		if (t == Type.OBJECT || t == Type.ARRAY)
		{
			list = new List<JSONObject>();
			if (t == Type.OBJECT)
			{
				keys = new List<string>();
			}
		}
	}

	/// <summary>Parses JSON text; empty or unparseable text gives a null-typed object.</summary>
	public JSONObject(string str)
	{
		if (string.IsNullOrEmpty(str))
		{
			return;
		}
		try
		{
			using (JsonDocument doc = JsonDocument.Parse(str))
			{
				Read(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			type = Type.NULL;
			list = null;
			keys = null;
		}
	}

	public bool IsNull { get { return type == Type.NULL; } }
	public bool IsArray { get { return type == Type.ARRAY; } }
	public int Count { get { return list == null ? 0 : list.Count; } }
	public float f { get { return n; } }

	/// <summary>A missing key (or a read on something that is not an object) gives a null-typed object.</summary>
	public JSONObject this[string index] { get { return GetField(index); } }

	public JSONObject this[int index]
	{
		get { return list == null ? new JSONObject() : list[index]; }
	}

	public JSONObject GetField(string name)
	{
		if (keys != null)
		{
			int found = keys.IndexOf(name);
			if (found >= 0)
			{
				return list[found];
			}
		}
		return new JSONObject();
	}

	public void AddField(string name, string val)
	{
		JSONObject obj = new JSONObject();
		if (val != null)
		{
			obj.type = Type.STRING;
			obj.str = val;
		}
		AddField(name, obj);
	}

	public void AddField(string name, int val)
	{
		JSONObject obj = new JSONObject(Type.NUMBER);
		obj.SetInteger(val);
		AddField(name, obj);
	}

	public void AddField(string name, float val)
	{
		JSONObject obj = new JSONObject(Type.NUMBER);
		obj.n = val;
		AddField(name, obj);
	}

	public void AddField(string name, bool val)
	{
		JSONObject obj = new JSONObject(Type.BOOL);
		obj.b = val;
		AddField(name, obj);
	}

	/// <summary>A null-typed object becomes an object on its first field, as in the asset.</summary>
	public void AddField(string name, JSONObject obj)
	{
		if (type == Type.NULL)
		{
			type = Type.OBJECT;
			list = new List<JSONObject>();
			keys = new List<string>();
		}
		if (type != Type.OBJECT)
		{
			return;
		}
		keys.Add(name);
		list.Add(obj ?? new JSONObject());
	}

	/// <summary>Compact JSON, or indented when pretty. Non-ASCII text is written as is.</summary>
	public string Print(bool pretty = false)
	{
		JsonWriterOptions options = new JsonWriterOptions
		{
			Indented = pretty,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
			{
				Write(writer);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private void SetInteger(long value)
	{
		i = value;
		n = value;
		m_isInteger = true;
	}

	private void Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				type = Type.OBJECT;
				list = new List<JSONObject>();
				keys = new List<string>();
				foreach (JsonProperty p in e.EnumerateObject())
				{
					JSONObject child = new JSONObject();
					child.Read(p.Value);
					keys.Add(p.Name);
					list.Add(child);
				}
				break;
			case JsonValueKind.Array:
				type = Type.ARRAY;
				list = new List<JSONObject>();
				foreach (JsonElement item in e.EnumerateArray())
				{
					JSONObject child = new JSONObject();
					child.Read(item);
					list.Add(child);
				}
				break;
			case JsonValueKind.String:
				type = Type.STRING;
				str = e.GetString();
				break;
			case JsonValueKind.Number:
				type = Type.NUMBER;
				long whole;
				if (e.TryGetInt64(out whole))
				{
					SetInteger(whole);
				}
				else
				{
					n = (float)e.GetDouble();
				}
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

	private void Write(Utf8JsonWriter writer)
	{
		switch (type)
		{
			case Type.OBJECT:
				writer.WriteStartObject();
				for (int k = 0; k < list.Count; k++)
				{
					writer.WritePropertyName(keys[k]);
					list[k].Write(writer);
				}
				writer.WriteEndObject();
				break;
			case Type.ARRAY:
				writer.WriteStartArray();
				for (int k = 0; k < list.Count; k++)
				{
					list[k].Write(writer);
				}
				writer.WriteEndArray();
				break;
			case Type.STRING:
				writer.WriteStringValue(str);
				break;
			case Type.NUMBER:
				if (m_isInteger)
				{
					writer.WriteNumberValue(i);
				}
				else
				{
					writer.WriteNumberValue(n);
				}
				break;
			case Type.BOOL:
				writer.WriteBooleanValue(b);
				break;
			default:
				writer.WriteNullValue();
				break;
		}
	}
}
