/// <summary>
/// Holds one request's id and its AskingFor text, both plain strings.
/// </summary>
public class RequestData
{
    public string RequestID;
    public string AskingFor;
}
