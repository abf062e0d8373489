using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public static class Util
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// Parses the Graph API's apprequests answer, {"data":[{"id":"...","data":"..."}, ...]}, into one
    /// RequestData per element; AskingFor is empty when the element has no data.
    /// </summary>
    public static List<RequestData> DeserializeRequests(string raw)
    {
        List<RequestData> requests = new List<RequestData>();
        using (JsonDocument doc = JsonDocument.Parse(raw))
        {
            foreach (JsonElement request in doc.RootElement.GetProperty("data").EnumerateArray())
            {
                JsonElement askingFor;
                requests.Add(new RequestData
                {
                    RequestID = request.GetProperty("id").GetString(),
                    AskingFor = request.TryGetProperty("data", out askingFor) ? askingFor.GetString() : string.Empty
                });
            }
        }
        return requests;
    }
}
