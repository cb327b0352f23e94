using System.Collections;
using System.Collections.Generic;
using SLua;

namespace GameFrameWork
{
	/// <summary>
	/// Copies values between JSON and the game's own collections: a JSON object is a Hashtable and
	/// an array an ArrayList; any other value is read by SocketConnection.ParseJsonString's rule
	/// (bool, int, long, else its text).
	/// </summary>
	public class SamePropertyObjectUtil
	{
		/// <summary>
		/// The JSON of value, as LuaManager.ObjectToJsonString writes it; a Lua table is first
		/// copied into an ArrayList when it is a sequence, else into a Hashtable.
		/// </summary>
		public static JSONNode CopyObjToJson(object value)
		{
			return JSON.Parse(LuaManager.ObjectToJsonString(ToCollection(value)));
		}

		/// <summary>Copies the members of the JSON object into table, nested values too (callers pass isDeep true).</summary>
		public static void CopyJsonToHashtable(JSONNode json, Hashtable table, bool isDeep)
		{
			foreach (KeyValuePair<string, JSONNode> member in json.AsObject)
			{
				table[member.Key] = ToValue(member.Value);
			}
		}

		/// <summary>Copies the items of the JSON array into list, nested values too (callers pass isDeep true).</summary>
		public static void CopyJsonValue(JSONNode json, ArrayList list, bool isDeep)
		{
			foreach (JSONNode item in json.AsArray)
			{
				list.Add(ToValue(item));
			}
		}

		private static object ToValue(JSONNode json)
		{
			if (json.AsObject != null)
			{
				Hashtable table = new Hashtable();
				CopyJsonToHashtable(json, table, true);
				return table;
			}
			if (json.AsArray != null)
			{
				ArrayList list = new ArrayList();
				CopyJsonValue(json, list, true);
				return list;
			}
			if (json.isBool)
			{
				return json.AsBool;
			}
			if (json.isInt)
			{
				return json.AsInt;
			}
			if (json.isLong)
			{
				return json.AsLong;
			}
			return json.Value;
		}

		private static object ToCollection(object value)
		{
			LuaTable table = value as LuaTable;
			if (table == null)
			{
				return value;
			}
			Hashtable members = new Hashtable();
			foreach (LuaTable.TablePair pair in table)
			{
				members[pair.key.ToString()] = ToCollection(pair.value);
			}
			int length = table.length();
			if (length == 0 || length != members.Count)
			{
				return members;
			}
			ArrayList items = new ArrayList();
			for (int i = 1; i <= length; i++)
			{
				items.Add(members[i.ToString()]);
			}
			return items;
		}
	}
}
