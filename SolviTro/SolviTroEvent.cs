using System;
using Newtonsoft.Json.Linq;

namespace SolviTro
{
    public static class SolviTroEvent
    {
        public enum EventNamesEnum { otConsentDataIsReady, otDsidListForProfileManagement, SECONDARY_LAYER_DID_LOAD, RequestPreferenceCenterClosed }
    }

    public class SolviTroEventArgs : EventArgs
    {
        public SolviTroEventArgs(SolviTroEvent.EventNamesEnum eventName, JObject eventPropertybag)
        {
            this.eventName = eventName;
            this.eventPropertybag = eventPropertybag ?? new JObject();
        }
        public SolviTroEvent.EventNamesEnum eventName { get; }
        public JObject eventPropertybag { get; }
    }

    /// <summary>
    /// The result of a call that talks to a server: the server's answer, or the exception that
    /// stopped it.
    /// </summary>
    public class UploadToCMPCallbackPayload
    {
        public bool hasException { get; set; }
        public Exception exception { get; set; }
        public JObject serverResponse { get; set; }
    }
}
