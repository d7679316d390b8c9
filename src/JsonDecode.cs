/*
 * Reads loosely typed JSON data, dictionaries of string to object and lists of object, into typed
 * values. Subclasses override Decode(Dictionary) to fill their own fields, and the object overload
 * casts and forwards to it. The toX functions convert one keyed value with System.Convert, logging
 * and returning a default when the key is missing or conversion fails. Decode assigns that result
 * always, CheckDecode only when the key exists, and ListDecode reads by index with no error
 * handling.
 */
using UnityEngine;
using System.Collections.Generic;

public class JsonDecode
{
    public JsonDecode()
    {
    }



    //
    // list
    // 
    public void Decode(object _data)
    {
        // The cast throws InvalidCastException if the data is not a string-to-object dictionary.
        Decode((Dictionary<string, object>)_data);
    }

    /// <summary>
    /// Does nothing by default; a subclass that does not override it leaves its fields unchanged.
    /// </summary>
    public virtual void Decode(Dictionary<string, object> _data)
    {
    }

    public static void ListDecode(ref int _value, int _key, List<object>_data)
    {
        // An index out of range or an unconvertible element throws here, since the ListDecode
        // family has no try/catch.
        _value = System.Convert.ToInt32(_data[_key]);
    }

    public static void ListDecode(ref uint _value, int _key, List<object> _data)
    {
        _value = System.Convert.ToUInt32(_data[_key]);
    }

    public static void ListDecode(ref string _value, int _key, List<object> _data)
    {
        _value = System.Convert.ToString(_data[_key]);
    }

    public static void ListDecode(ref long _value, int _key, List<object> _data)
    {
        _value = System.Convert.ToInt64(_data[_key]);
    }

    public static void ListDecode(ref bool _value, int _key, List<object> _data)
    {
        _value = System.Convert.ToBoolean(_data[_key]);
    }

    public static void ListDecode(ref float _value, int _key, List<object> _data)
    {
        _value = System.Convert.ToSingle(_data[_key]);
    }

    public static void ListDecode(ref double _value, int _key, List<object> _data)
    {
        _value = System.Convert.ToDouble(_data[_key]);
    }

    public static void ListDecode(ref List<object> _value, int _key, List<object> _data)
    {
        _value = (List<object>)_data[_key];
    }

    public static void ListDecode(ref List<string> _value, int _key, List<object> _data)
    {
        // The element must already be a List<string>; a List<object> throws here, unlike
        // toListString, which converts it.
        _value = (List<string>)_data[_key];
    }

    public static void ListDecode(ref System.DateTime _value, int _key, List<object> _data)
    {
        // Convert.ToString turns a null element into an empty string, so null or empty leaves
        // _value unchanged; any other string must parse or DateTime.Parse throws.
        string strTime = System.Convert.ToString(_data[_key]);
        if(strTime != string.Empty)      {
            _value = System.DateTime.Parse(strTime);
        }
    }


    //
    // check
    //
    public static void CheckDecode(ref int _value, string _key, Dictionary<string, object> _data)
    {
        // A missing key keeps the caller's existing value, which acts as a default; a present key
        // goes through toInt, so a bad value still becomes 0.
        if(_data.ContainsKey(_key) == false)
            return;

        _value = JsonDecode.toInt(_key, _data);
    }

    public static void CheckDecode(ref uint _value, string _key, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey(_key) == false)
            return;

        _value = JsonDecode.toUint(_key, _data);
    }

    public static void CheckDecode(ref string _value, string _key, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey(_key) == false)
            return;

        _value = JsonDecode.toString(_key, _data);
    }

    public static void CheckDecode(ref long _value, string _key, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey(_key) == false)
            return;

        _value = JsonDecode.toLong(_key, _data);
    }

    public static void CheckDecode(ref bool _value, string _key, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey(_key) == false)
            return;

        _value = JsonDecode.toBool(_key, _data);
    }

    public static void CheckDecode(ref float _value, string _key, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey(_key) == false)
            return;

        _value = JsonDecode.toFloat(_key, _data);
    }


    public static void CheckDecode(ref double _value, string _key, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey(_key) == false)
            return;

        _value = JsonDecode.toDouble(_key, _data);
    }


    public static void CheckDecode(ref List<object> _value, string _key, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey(_key) == false)
            return;

        _value = JsonDecode.toList(_key, _data);
    }

    public static void CheckDecode(ref List<string> _value, string _key, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey(_key) == false)
            return;

        _value = JsonDecode.toListString(_key, _data);
    }

    /// <summary>
    /// 서버에서 보내주는 DateTime 을 그대로 파싱 가능할 때 사용하세요
    /// </summary>
    public static void CheckDecode(ref System.DateTime _value, string _key, Dictionary<string, object> _data)
    {
        if (_data.ContainsKey(_key) == false)
            return;

        // toString yields an empty string for a null value, so a null entry also leaves _value
        // unchanged.
        string strTime = toString(_key, _data);
        if(strTime != string.Empty)
            _value = System.DateTime.Parse(strTime);
    }


    /// <summary>
    /// value must not null
    /// </summary>
    public static void Decode(ref int _value, string _key, Dictionary<string, object> _data)
    {
        // Unlike CheckDecode, a missing key is not skipped: toInt catches the
        // KeyNotFoundException, logs it and stores 0.
        _value = JsonDecode.toInt(_key, _data);
    }

    /// <summary>
    /// value must not null
    /// </summary>
    public static void Decode(ref uint _value, string _key, Dictionary<string, object> _data)
    {
        _value = JsonDecode.toUint(_key, _data);
    }

    /// <summary>
    /// value must not null
    /// </summary>
    public static void Decode(ref string _value, string _key, Dictionary<string, object> _data)
    {
        _value = JsonDecode.toString(_key, _data);
    }

    /// <summary>
    /// value must not null
    /// </summary>
    public static void Decode(ref long _value, string _key, Dictionary<string, object> _data)
    {
        _value = JsonDecode.toLong(_key, _data);
    }

    /// <summary>
    /// value must not null
    /// </summary>
    public static void Decode(ref bool _value, string _key, Dictionary<string, object> _data)
    {
        _value = JsonDecode.toBool(_key, _data);
    }

    /// <summary>
    /// value must not null
    /// </summary>
    public static void Decode(ref float _value, string _key, Dictionary<string, object> _data)
    {
        _value = JsonDecode.toFloat(_key, _data);
    }


    /// <summary>
    /// value must not null
    /// </summary>
    public static void Decode(ref double _value, string _key, Dictionary<string, object> _data)
    {
        _value = JsonDecode.toDouble(_key, _data);
    }


    /// <summary>
    /// value must not null
    /// </summary>
    public static void Decode(ref List<object> _value, string _key, Dictionary<string, object> _data)
    {
        _value = JsonDecode.toList(_key, _data);
    }

    /// <summary>
    /// value must not null
    /// </summary>
    public static void Decode(ref List<string> _value, string _key, Dictionary<string, object> _data)
    {
        _value = JsonDecode.toListString(_key, _data);
    }


    /// <summary>
    /// 서버에서 보내주는 DateTime 을 그대로 파싱 가능할 때 사용하세요
    /// </summary>
    public static void Decode(ref System.DateTime _value, string _key, Dictionary<string, object> _data)
    {
        // A missing key is logged in toString and returns empty, so _value keeps its value; a
        // present but malformed string makes DateTime.Parse throw.
        string strTime = toString(_key, _data);
        if(strTime != string.Empty)
            _value = System.DateTime.Parse(strTime);
    }
 



    //
    //	to
    //
    public static Dictionary<string, object> toDic(string _key, Dictionary<string, object> _data)
    {
        // No try/catch: a missing key or a non-dictionary value throws.
        return (Dictionary<string, object>)_data[_key];
    }

    public static int toInt(string _key, Dictionary<string, object> _data)
    {
        try
        {
            // A null value gives 0 without logging; a double is rounded to even, so 12.5 gives 12
            // and 13.5 gives 14; the string "12.5" fails to parse and returns 0 after logging.
            return System.Convert.ToInt32(_data[_key]);
        }
        catch
        {
            Debug.LogError("toInt Key == " + _key);
            return 0;
        }

    }

    public static uint toUint(string _key, Dictionary<string, object> _data)
    {
        try
        {
            // Negative or too-large values overflow and are caught, so -1 returns 0.
            return System.Convert.ToUInt32(_data[_key]);
        }
        catch
        {
            Debug.LogError("toUint key == " + _key);
            return 0;
        }

    }

    public static string toString(string _key, Dictionary<string, object> _data)
    {
        try
        {
            // Null converts to an empty string, which the DateTime readers treat as absent.
            return System.Convert.ToString(_data[_key]);
        }
        catch
        {
            Debug.LogError("toString Key == " + _key);
            return string.Empty;
        }
    }

    public static long toLong(string _key, Dictionary<string, object> _data)
    {
        try
        {
            return System.Convert.ToInt64(_data[_key]);
        }
        catch
        {
            Debug.LogError("ToInt64 Key == " + _key);
            return (long)0;
        }

    }

    public static bool toBool(string _key, Dictionary<string, object> _data)
    {
        try
        {
            // Numbers convert by a non-zero test (1 gives true); strings must read "true" or
            // "false" ignoring case, so the string "1" fails and returns false.
            return System.Convert.ToBoolean(_data[_key]);
        }
        catch
        {
            Debug.LogError("toBool Key == " + _key);
            return false;
        }
    }

    public static float toFloat(string _key, Dictionary<string, object> _data)
    {
        try
        {
            // A double is narrowed to float, so digits beyond float precision are lost.
            return System.Convert.ToSingle(_data[_key]);
        }
        catch
        {
            Debug.LogError("toFloat Key == " + _key);
            return 0f;
        }
    }


    public static double toDouble(string _key, Dictionary<string, object> _data)
    {
        try
        {
            return System.Convert.ToDouble(_data[_key]);
        }
        catch
        {
            Debug.LogError("toDouble Key == " + _key);
            return (double)0;
        }

    }



    public static List<object> toList(string _key, Dictionary<string, object> _data)
    {
        // Throws on a missing key or a non-list value, so Decode and CheckDecode for lists can
        // throw where the scalar ones return defaults.
        return (List<object>)_data[_key];
    }

    public static List<string> toListString(string _key, Dictionary<string, object> _data)
    {
        object value = _data[_key];
        // Null is returned as null, and an existing List<string> is returned as the same instance,
        // not a copy.
        if (value == null || value is List<string>)
            return (List<string>)value;
        // Any other value must be a List<object>; each element becomes a string, a null element
        // becoming an empty string, so [1, null, "a"] gives ["1", "", "a"].
        return ((List<object>)value).ConvertAll(x => System.Convert.ToString(x));
    }

}
