/*
 * Defines the JSON shape of one analytics event, with snake_case names taken from the attributes,
 * plus a string-keyed dictionary for extra properties.
 */
using System.Text.Json;
using System.Text.Json.Serialization;


namespace brirera.Analytics.Client;

public class EventItem{
    [JsonPropertyName("id")]
    public string Id{get;}=Guid.NewGuid().ToString();
    [JsonPropertyName("device_id")]
    public required string DeviceId{get;init;}
    [JsonPropertyName("session_id")]
    public required string SessionId{get;init;}
    [JsonPropertyName("screen_name")]
    public string? ScreenName{get;init;}
    [JsonPropertyName("event_id")]
    public int EventId{get;init;}
    [JsonPropertyName("event_name")]
    public required string EventName{get;init;}
    [JsonPropertyName("user_id")]
    public string? UserId{get;init;}
    [JsonPropertyName("platform")]
    public string? Platform{get;set;}
    [JsonPropertyName("version")]
    public string? Version{get;set;}
    [JsonPropertyName("timestamp")]
    public DateTime Timestamp{get;set;}=DateTime.UtcNow;
    [JsonPropertyName("ip_address")]
    public string IpAddress{get;set;}="0.0.0.0";
    [JsonPropertyName("time_zone")]
    public string TimeZone { get; init; } = TimeZoneInfo.Local.Id;
    [JsonPropertyName("user_agent")]
    public string UserAgent{get;set;}="Undefined";
    [JsonPropertyName("properties")]
    public EventItemProperties? Properties{get;init;}
    /// <summary>
    /// Uses the same attribute names as the posted body, so the debug output shows the JSON shape
    /// that is sent.
    /// </summary>
    public override string ToString(){
        return JsonSerializer.Serialize(this);
    }
}

public class EventItemProperties: Dictionary<string,object>{
    
}
