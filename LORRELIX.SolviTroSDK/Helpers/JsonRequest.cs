/*
 * Sends an HTTP GET to the URL and passes the outcome to a callback instead of returning it. On a
 * response the callback gets the numeric status code and the body string, including for error
 * statuses such as 404. If the request or the read throws, it gets -1 and the exception message
 * instead.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace LORRELIX.SolviTroSDK.Helpers
{
    public class JsonRequest
    {
        public static async Task GetJson(string url, Action<int, object> callback)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    using (HttpResponseMessage response = await client.GetAsync(url))
                    {
                        int statusCode = (int)response.StatusCode;
                        string responseBody = await response.Content.ReadAsStringAsync();
                        callback(statusCode, responseBody);
                    }
                }
            }
            catch (Exception ex)
            {
                callback(-1, ex.Message);
            }
        }
    }
}
