using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class VersionUpdate : MonoSingleton<VersionUpdate>
{
    /// <summary>
    /// Always calls back with false and empty notes: the address literal is not empty, so the first
    /// branch is skipped, and the code after it reports the same result.
    /// </summary>
    public void Check(System.Action<bool, string> callback)
    {
        if (string.IsNullOrEmpty("https://itunes.apple.com/cn/lookup?id=YOUR_APP_ID"))
        {
            if (callback != null)
                callback(false, string.Empty);
            return;
        }
        if (callback != null)
            callback(false, string.Empty);
    }

    /// <summary>
    /// Fetches the store lookup JSON, reads the first result's version and passes true with the
    /// release notes when that version is numerically greater than the built-in 1.0.1.
    /// </summary>
    IEnumerator CompareVersion(System.Action<bool, string> callback)
    {
        WWW www = new WWW("https://itunes.apple.com/cn/lookup?id=YOUR_APP_ID");
        yield return www;
        // Any request error, zero results or version that is not newer leaves these defaults in
        // place.
        bool hasNewVer = false;
        string releaseNotes = string.Empty;
        if (string.IsNullOrEmpty(www.error))
        {
            string result = www.text;
            JsonData jd = JsonMapper.ToObject(result);
            if (jd["resultCount"] != null)
            {
                int resultCount = (int)jd["resultCount"];
                if (resultCount > 0)
                {
                    JsonData jdItems = jd["results"];
                    string version = (string)jdItems[0]["version"];
                    Debug.Log("application version = 1.0.1, release version = " + version);
                    if ("1.0.1" != version)
                    {
                        string[] storeParts = version.Split('.');
                        string[] appParts = "1.0.1".Split('.');
                        int storeLen = storeParts.Length, appLen = appParts.Length;
                        int storeValue = 0, appValue = 0;
                        // Each part is added and the total multiplied by 10, with missing parts
                        // counting as 0. So 1.0.1 becomes 1010, 1.1.0 becomes 1100 and 1.0 becomes
                        // 1000. A part of 10 or more carries over, so 1.10.0 gives 2000.
                        int i = 0, len = Mathf.Max(storeLen, appLen);
                        while (i < len)
                        {
                            if (i < storeLen) storeValue += System.Convert.ToInt32(storeParts[i]);
                            if (i < appLen) appValue += System.Convert.ToInt32(appParts[i]);
                            storeValue *= 10; appValue *= 10; i++;
                        }
                        if (appValue < storeValue)
                        {
                            releaseNotes = (string)jdItems[0]["releaseNotes"];
                            hasNewVer = true;
                            Debug.Log("releaseNotes = " + releaseNotes);
                        }
                    }
                }
            }
        }
        else
        {
            // On a request error only a warning is logged, and the callback below still runs with
            // no update.
            Debug.LogWarning("[Error] www.error = " + www.error);
        }
        if (callback != null)
            callback(hasNewVer, releaseNotes);
    }
}
