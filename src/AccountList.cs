/*
 * Holds a list of Account entries together with WriteTime and onlystr, and converts them to and
 * from a MyJson object node. Serialization hands each entry to Account.Serialized. Deserialization
 * builds a new Account for each non-null array element and fills it through Account.Unserialized.
 * GetLastLogin reads the first element of the list.
 */
using System;



using System.Collections.Generic;

using MyJson;


public class AccountList : VoBase
{

    #region Variable
    //variable
    public List<Account> accountlist;
    public int WriteTime;
    public string onlystr;
    #endregion

    #region Constructors 
    /// <summary>
    /// Default Constructors
    /// </summary>
    public AccountList()
    {

    }
    /// <summary>
    /// Returns element 0, so the list's order decides which account comes back. Returns null when
    /// the list is null or empty.
    /// </summary>
    public Account GetLastLogin()
    {
        if(accountlist != null && accountlist.Count > 0)
        {
            return accountlist[0];
        }
        return null;
    }
    #endregion

    #region Serialization And Deserialization
    /// <summary>
    /// Serialization	
    /// </summary>  
    public override IJsonNode Serialized()
	{
		JsonNode_Object _json = new JsonNode_Object();
        // A null list is written as a JSON null, not as an empty array. Reading that null back
        // keeps whatever list the object already holds.
        if (this.accountlist != null)
        {
            JsonNode_Array _accountlistJson = new JsonNode_Array();
            foreach(var item in this.accountlist)
            {
                // Null entries are written as JSON nulls, but Unserialized skips them. An array
                // [a, null, b] therefore reads back as the two-item list [a, b].
                _accountlistJson.Add(item == null ? jsonNull() : item.Serialized());
            }
            _json["accountlist"] = _accountlistJson;
        }
        else
        {
            _json["accountlist"] = jsonNull();
        }
        _json["WriteTime"] = new JsonNode_ValueNumber(this.WriteTime);
        _json["onlystr"] = new JsonNode_ValueString(this.onlystr);
        return _json;

	}
	/// <summary>
	/// Deserialization	
	/// </summary>
	/// <param name="json">_json格式示例data结构,{}</param>
	/// <returns></returns>
	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object _json = json as JsonNode_Object;
        // A missing or null "accountlist" key leaves the existing list in place. Otherwise a
        // freshly built list replaces it completely.
        if (_json.ContainsKey("accountlist") && _json["accountlist"].IsNull() == false)
        {
            JsonNode_Array _accountlistJson = _json["accountlist"] as JsonNode_Array;
            this.accountlist = new List<Account>();
            foreach (IJsonNode item in _accountlistJson)
            {
                if (!item.IsNull())
                {
                    Account _accountlistItem = new Account();
                    // Each entry starts as a new Account, so any key missing from that entry keeps
                    // the Account's default value.
                    _accountlistItem.Unserialized(item as JsonNode_Object);
                    this.accountlist.Add(_accountlistItem);
                }
            }
        }

        // WriteTime and onlystr use the same rule as Account's fields: they are set only when the
        // key is present and not null.
        if (_json.ContainsKey("WriteTime") && _json["WriteTime"].IsNull() == false)
        {
            this.WriteTime = (int)(_json["WriteTime"] as JsonNode_ValueNumber);
        }

        if (_json.ContainsKey("onlystr") && _json["onlystr"].IsNull() == false)
        {
            this.onlystr = (String)(_json["onlystr"] as JsonNode_ValueString);
        }

	}
    #endregion
}
