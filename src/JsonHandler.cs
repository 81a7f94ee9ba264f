/*
 * Converts between JSON text and a dictionary through one lazily created shared instance.
 * GetJsonData first cuts each bracketed list out of the text and stores it as an object array,
 * then splits the rest into key and string-value pairs. CreateJsonData goes the other way,
 * recursing into nested dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class JsonHandler{

	private static JsonHandler instance = null;
    public static JsonHandler Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new JsonHandler();
            }

            return instance;
        }
        private set { }
    }

	public Dictionary<string, object> GetJsonData(string json)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();

		/*
		 * This while loop puts all arrays in the json string in the dictionary following this format:
		 * "keyword":["stringvalues"]
		 */
		while (json.Contains("["))
		{
			int startIndex = json.IndexOf("[");
			int endIndex = -1;
			int removalIndex = -1;
			
			string key = string.Empty;
			
			// Starting three characters before the bracket steps over the key's closing quote and
			// colon; the key is read backwards until its opening quote, whose index becomes
			// endIndex.
			for (int keyIndex = startIndex - 3; keyIndex > -1; keyIndex--)
			{
				if (json[keyIndex] == '\"')
				{
					endIndex = keyIndex;
					break;
				}
				else
				{
					key += json[keyIndex];
				}
			}
			
			string reversedKey = key;
			key = string.Empty;
			
			for (int i = reversedKey.Length - 1; i > -1; i--)
			{
				key += reversedKey[i];
			}
			
			string values = string.Empty;
			
			// Items run to the first closing bracket and are split on commas, so string items keep
			// their quote marks.
			for (int valueIndex = startIndex + 1; valueIndex < json.Length; valueIndex++)
			{
				if (json[valueIndex] != ']')
				{
					values += json[valueIndex];
				}
				else
				{
					removalIndex = valueIndex;
					break;
				}
			}
			
			string[] vals = values.Split(',');
			
			object[] objects = new object[vals.Length];
			
			for (int i = 0; i < vals.Length; i++)
			{
				objects[i] = vals[i];
			}
			
			dictionary.Add(key, objects);
			
			// For {"a":1,"b":[2]} the list ends before the brace, so the comma before "b" through
			// the bracket is cut, leaving {"a":1}; otherwise the key through the bracket and its
			// following comma go.
			if (json[removalIndex + 1] == '}')
			{
				json = json.Remove(endIndex - 1, (removalIndex + 2) - endIndex);
			}
			else
			{
				json = json.Remove(endIndex, (removalIndex + 2) - endIndex);
			}
		}
		
		// Braces and quotes are stripped from each piece, so every flat value is stored as a
		// string, e.g. "n":5 yields key n and string 5.
		string[] keywordvalues = json.Split(':', ',');
		
		for (int j = 0; j < keywordvalues.Length; j++)
		{
			keywordvalues[j] = keywordvalues[j].Replace("{", string.Empty);
			keywordvalues[j] = keywordvalues[j].Replace("}", string.Empty);
			keywordvalues[j] = keywordvalues[j].Replace("\"", string.Empty);
		}
		
		// An object left with no flat pair, such as {} or one that held only a list, adds nothing.
		for (int i = 0; i + 1 < keywordvalues.Length; i += 2)
		{
			dictionary.Add(keywordvalues[i], keywordvalues[i + 1]);
		}

		return dictionary;
	}

	public string CreateJsonData(Dictionary<string, object> dict)
	{
		string json = "{";

		foreach (KeyValuePair<string, object> KVP in dict)
		{
			json += "\"" + KVP.Key + "\":";
			
			if (KVP.Value is Dictionary<string, object>)
			{
				json += CreateJsonData((Dictionary<string, object>)KVP.Value);
			}
			else if (KVP.Value is string || KVP.Value is char)
			{
				json += "\"" + KVP.Value + "\"";
			}
			else if (KVP.Value is int || KVP.Value is float || KVP.Value is double)
			{
				// Invariant culture keeps the decimal point a dot, so 1.5f is written as 1.5.
				json += Convert.ToString(KVP.Value, CultureInfo.InvariantCulture);
			}
			else if (KVP.Value.GetType().IsArray)
			{
				json += "[";
				
				object[] objects = (object[])KVP.Value;
				
				// Each item gets a trailing comma, which is trimmed after the loop only when there
				// was at least one item, so an empty array writes [].
				for (int i = 0; i < objects.Length; i++)
				{
					if (objects[i] is string || objects[i] is char)
					{
						json += "\"" + objects[i] + "\",";
					}
					else
					{
						json += Convert.ToString(objects[i], CultureInfo.InvariantCulture) + ",";
					}
				}
				
				if (objects.Length > 0)
				{
					json = json.Remove(json.Length - 1);
				}
				
				json += "]";
			}
			
			json += ",";
		}
		
		// Every entry ends with a comma, which is dropped unless only the brace was written, so an
		// empty dictionary gives {}.
		if (json.Length > 1)
		{
			json = json.Remove(json.Length - 1);
		}
		
		json += "}";

		return json;
	}
}
