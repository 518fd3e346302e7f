// Stand-in for ExitGames.Client.Photon (the Photon client library): the peer listener interface and the types it passes.
using System.Collections.Generic;
using System.Text;

namespace ExitGames.Client.Photon
{
    public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }

    /// <summary>
    /// Only three status codes exist in this stub; the Photon library's StatusCode defines many
    /// more, so a switch over it here sees only these.
    /// </summary>
    public enum StatusCode { ExceptionOnConnect = 1023, Connect = 1024, Disconnect = 1025 }

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
        public string ToStringFull() { return string.Format("OperationResponse {0}: ReturnCode: {1} {2}", OperationCode, ReturnCode, Full(Parameters)); }
        internal static string Full(Dictionary<byte, object> d)
        {
            StringBuilder sb = new StringBuilder("{");
            foreach (KeyValuePair<byte, object> p in d) sb.Append(sb.Length > 1 ? ", " : "").Append(p.Key).Append('=').Append(p.Value);
            return sb.Append('}').ToString();
        }
    }

    public class EventData
    {
        public byte Code;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
        public string ToStringFull() { return string.Format("Event {0}: {1}", Code, OperationResponse.Full(Parameters)); }
    }
}
