using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

/// <summary>
/// Web request body: the added keys as one JSON object, posted as the form field "data".
/// A session form (true) also carries UserID and SessionID, taken when the JSON is made.
/// </summary>
public class PacketForm
{
	public const string FormKey = "data";

	Dictionary<string, object> m_Data = new Dictionary<string, object>();
	bool m_bSession;
	string m_sJson = string.Empty;

	public PacketForm()
	{
	}

	public PacketForm(bool _bSession)
	{
		m_bSession = _bSession;
	}

	public bool isPostData { get { return true; } }

	public string sendJsonData { get { return m_sJson; } }

	public void AddData(NetJsonKey _key, object _value)
	{
		AddData(URLData.getKey(_key), _value);
	}

	public void AddData(string _key, object _value)
	{
		m_Data[_key] = toJsonValue(_value);
	}

	static object toJsonValue(object _value)
	{
		if (_value == null || _value is string || _value is bool)
			return _value;
		if (_value is Enum)
			return Convert.ToInt64(_value);
		if (_value is IDictionary)
			return _value;
		if (_value is IEnumerable)
		{
			List<object> _list = new List<object>();
			foreach (object _o in (IEnumerable)_value)
				_list.Add(toJsonValue(_o));
			return _list;
		}
		if (_value is float || _value is double)
			return Convert.ToDouble(_value);
		if (_value is IConvertible)
			return Convert.ToInt64(_value);
		// masked numbers (ObscuredInt and kin) convert through their text
		long _l;
		if (long.TryParse(_value.ToString(), out _l))
			return _l;
		return _value.ToString();
	}

	public void MakeJsonData()
	{
		if (m_bSession)
		{
			m_Data[URLData.getKey(NetJsonKey.UserID)] = UserMain.instance.UserID;
			m_Data[URLData.getKey(NetJsonKey.SessionID)] = URLData.SessionID;
		}
		m_sJson = Json.Serialize(m_Data);
	}

	public WWWForm form()
	{
		if (string.IsNullOrEmpty(m_sJson))
			MakeJsonData();
		WWWForm _form = new WWWForm();
		_form.AddField(FormKey, m_sJson);
		return _form;
	}
}
