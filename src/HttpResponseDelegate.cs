using LitJson;

/// <summary>
/// The answer of the game's HTTP server to one request; null when the request failed.
/// </summary>
public delegate void HttpResponseDelegate(JsonData response);
