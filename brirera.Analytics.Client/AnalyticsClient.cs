/*
 * Builds one EventItem per tracked event, stamped with this client's platform and version, writes
 * it to debug output and, when an endpoint was given, posts it as JSON in a background task that
 * nobody awaits.
 */
using System.Net.Http.Json;
using System.Diagnostics;



namespace brirera.Analytics.Client;

public class AnalyticsClient{
    private const string EndpointName = "collect";
    private readonly HttpClient? _httpClient;
    private string _version;
    private string _platform;
    private readonly EventItemProperties _eventItemPropertiesEmpty=new();

    /// <summary>
    /// With no endpoint no HttpClient exists, so Collect only writes events to debug output.
    /// </summary>
    public AnalyticsClient(){
        _httpClient=null;
        _version="0.1-dev";
        _platform="Unknown";
    }
    public AnalyticsClient(string endpoint,string version,string platform){
        _httpClient = new HttpClient {BaseAddress=new Uri(endpoint),Timeout=TimeSpan.FromSeconds(5.0)};
        _version=version;
        _platform=platform;
    }
    public void Collect(string deviceId,int eventId,string sessionId,string screenName,string userId){
        Collect(deviceId,eventId,sessionId,screenName,userId,null);
    }
    public void Collect(string deviceId,int eventId,string sessionId,string screenName,string userId,EventItemProperties properties){
        // GetEventName throws for an unknown id here, before any task starts, so that exception
        // reaches the caller of Collect.
        var item=new EventItem{DeviceId=deviceId,SessionId=sessionId,ScreenName=screenName,EventId=eventId,EventName=Events.GetEventName(eventId),UserId=userId,Platform=_platform,Version=_version,Properties=properties??_eventItemPropertiesEmpty};

        Debug.WriteLine(item);

        if(_httpClient!=null){
            // Collect returns at once; send failures, including timeouts, are only written to
            // debug output.
            _=Task.Run(async()=>{
                try{
                    await _httpClient.PostAsJsonAsync(EndpointName,item);
                }catch(Exception ex){
                    Debug.WriteLine(ex);
                }
            });
        }

    }
}
