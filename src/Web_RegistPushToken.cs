/*
 * Registers the device with the server's sign endpoint, sending its ID, push token and country.
 * Request writes the JSON body. Receive sets DataManager's bSignFlag and, on success, adopts any
 * device ID the server returns and saves it to PlayerPrefs.
 */
using UnityEngine;
using System;
using System.Text;

using LitJson;
using LanviRex;

public class Web_RegistPushToken : NetworkBase
{
    LanviRex.NetworkCallBack	callback;

	public int nScore;
	
	public Web_RegistPushToken(LanviRex.NetworkCallBack del)
	{
		callback = del;
	}
	
	
	public override  string GetURL()
	{
		return Unity_Singleton<LanviRex.NetworkManager>.GetInstance().DefaultURL + "sign/sign";
	}
	
	public override string Request()
	{
		StringBuilder sb = new StringBuilder();
		JsonWriter jw = new JsonWriter(sb);
		jw.WriteObjectStart();
		jw.WritePropertyName("app");	
        jw.Write("tapraid");
        jw.WritePropertyName("os");
        jw.Write("and");
        jw.WritePropertyName("AppVersion");
        jw.Write(1);

        // uuid is left out entirely when no ID is known, and Receive can then take one from the
        // reply. token is always present, and is empty when none is stored.
        if (!string.IsNullOrEmpty(Unity_Singleton<DataManager>.GetInstance().UniqueID))
        {
            jw.WritePropertyName("uuid");
            jw.Write(Unity_Singleton<DataManager>.GetInstance().UniqueID);
        }

        jw.WritePropertyName("token");
        if(string.IsNullOrEmpty(Unity_Singleton<DataManager>.GetInstance().mPushToken))
        {
            jw.Write(string.Empty);
        }
        else
        {
            jw.Write(Unity_Singleton<DataManager>.GetInstance().mPushToken);
        }

		// The country string wins when it is set. Otherwise the enum is mapped for seven codes,
		// and any other value sends no country property.
		if (!string.IsNullOrEmpty(Unity_Singleton<DataManager>.GetInstance().mCountryCodeString))
		{
			jw.WritePropertyName("country");	
			jw.Write(Unity_Singleton<DataManager>.GetInstance().mCountryCodeString);
		}
		else
		{
			switch (Unity_Singleton<DataManager>.GetInstance().CountryCode)
			{
			case HDDefine.HDCountryCode.KR:
				jw.WritePropertyName("country");	
				jw.Write("KR");
				break;
			case HDDefine.HDCountryCode.CN:
				jw.WritePropertyName("country");	
				jw.Write("CN");
				break;
			case HDDefine.HDCountryCode.ES:
				jw.WritePropertyName("country");	
				jw.Write("ES");
				break;
			case HDDefine.HDCountryCode.FR:
				jw.WritePropertyName("country");	
				jw.Write("FR");
				break;
			case HDDefine.HDCountryCode.JP:
				jw.WritePropertyName("country");	
				jw.Write("JP");
				break;
			case HDDefine.HDCountryCode.TW:
				jw.WritePropertyName("country");	
				jw.Write("TW");
				break;
			case HDDefine.HDCountryCode.US:
				jw.WritePropertyName("country");	
				jw.Write("US");
				break;
			}

		}

		jw.WriteObjectEnd();
		
		return sb.ToString();
	}
	
	public override void Receive(int nResultCode, string strResult, string strError)
	{
		// A -1 result code returns before bSignFlag is touched.
		if(nResultCode == -1)
		{
			return;
		}
        JsonData data = JsonMapper.ToObject(strResult);

        int result = int.Parse(data["result"].ToString());
		
        // Both branches set bSignFlag, so any parsed reply marks signing as done, but only result
        // 0 can replace the stored ID.
        if (result == 0)
        {
            Unity_Singleton<DataManager>.GetInstance().bSignFlag = true;

            //뉴유저
            if (data.Keys.Contains("uuid"))
            {
                // The ID is replaced when none is stored or when the server's differs. For
                // example, a stored empty ID and a reply uuid of abc store abc both in DataManager
                // and under the PlayerPrefs key UUID.
                if (string.IsNullOrEmpty(Unity_Singleton<DataManager>.GetInstance().UniqueID) || !Unity_Singleton<DataManager>.GetInstance().UniqueID.Equals(data["uuid"].ToString()))
                {
                    Unity_Singleton<DataManager>.GetInstance().UniqueID = data["uuid"].ToString();
                    PlayerPrefs.DeleteKey("UUID");
                    PlayerPrefs.SetString("UUID", Unity_Singleton<DataManager>.GetInstance().UniqueID);
                    PlayerPrefs.Save();
                }
            }
		}
        else
        {
            Unity_Singleton<DataManager>.GetInstance().bSignFlag = true;
        }
	}
}
