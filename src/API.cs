/*
 * Sends HTTP requests through BestHTTP and hands the server's JSON reply, parsed into a
 * string-keyed dictionary, to the caller's callback. Get turns its parameters into a query string
 * and passes the result to Request with no form fields. Request sends any parameters as
 * form-encoded fields and calls back once the request completes.
 */
using BestHTTP;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class API
{
    public static void Get(String url, Dictionary<string, object> param, Action<Dictionary<string, object>> callback)
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(url);
        // index only separates the first pair from the rest, so the first gets no leading '&'. No
        // '?' is added, so url must already end where the first pair belongs; e.g. "u?" with {a:1,
        // b:2} gives "u?a=1&b=2".
        var index = 0;
        foreach (String key in param.Keys)
        {
            var escapedKey = WWW.EscapeURL(key, Encoding.UTF8);
            // Values are made text with Convert.ToString before escaping, so any object type works
            // and a null value becomes an empty string.
            var escapedValue = WWW.EscapeURL(Convert.ToString(param[key]), Encoding.UTF8);
            if (index == 0)
            {
                stringBuilder.Append(string.Format("{0}={1}", escapedKey, escapedValue));
            }
            else
            {
                stringBuilder.Append(string.Format("&{0}={1}", escapedKey, escapedValue));
            }
            index++;
        }
        url = stringBuilder.ToString();

        Request(url, HTTPMethods.Get, null, callback);
    }

    public static void Request(string url, HTTPMethods method, Dictionary<string, object> param, Action<Dictionary<string, object>> callback)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url), method, (req, response) =>
        {
            // A failed request (no response) or an empty reply hands null to the callback.
            var result = response == null ? null : JsonConvert.DeserializeObject<Dictionary<string, object>>(response.DataAsText);
            if (result != null && result.ContainsKey("msg"))
            {
                string msg = result["msg"].ToString();
            }
            callback.Invoke(result);
        });
        request.SetHeader("Content-Type", "application/x-www-form-urlencoded");
        if (param != null && param.Count > 0)
        {
            foreach (string key in param.Keys)
            {
                request.AddField(key, param[key].ToString());
            }
        }
        request.Send();
    }
}
