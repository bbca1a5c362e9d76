// Stand-in for the JSON plugin class (JSON.JsonDecode/JsonEncode) on System.Text.Json:
// objects are Hashtable, arrays ArrayList, whole numbers int, other numbers double, then string, bool, null.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSON
{
	// Returns null when the text is not JSON.
	public static object JsonDecode(string json)
	{
		if (json == null)
			return null;

		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				return Decode(document.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string JsonEncode(object json)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Encode(writer, json);

			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private static object Decode(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
					table[property.Name] = Decode(property.Value);
				return table;

			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(Decode(item));
				return list;

			case JsonValueKind.Number:
				int whole;
				if (element.TryGetInt32(out whole))
					return whole;
				return element.GetDouble();

			case JsonValueKind.String:
				return element.GetString();

			case JsonValueKind.True:
				return true;

			case JsonValueKind.False:
				return false;

			default:
				return null;
		}
	}

	private static void Encode(Utf8JsonWriter writer, object value)
	{
		if (value == null)
			writer.WriteNullValue();
		else if (value is string)
			writer.WriteStringValue((string)value);
		else if (value is bool)
			writer.WriteBooleanValue((bool)value);
		else if (value is int)
			writer.WriteNumberValue((int)value);
		else if (value is long)
			writer.WriteNumberValue((long)value);
		else if (value is double)
			writer.WriteNumberValue((double)value);
		else if (value is float)
			writer.WriteNumberValue((float)value);
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(entry.Key.ToString());
				Encode(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is IList)
		{
			writer.WriteStartArray();
			foreach (object item in (IList)value)
				Encode(writer, item);
			writer.WriteEndArray();
		}
		else
			throw new NotSupportedException("JSON.JsonEncode: " + value.GetType().Name);
	}
}
