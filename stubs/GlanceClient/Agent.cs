// Stand-in for the agent at the other end of a visitor session, part of the native client engine's stand-in:
// a test or a run plays the agent with these calls, and the visitor hears of each through Visitor.OnEvent.
namespace Glance
{
    public static class Agent
    {
        public static void Join()
        {
            NativeEngine.Raise(EventCode.VisitorAgentJoinedEvent, EventType.EventInfo, "Agent joined the session");
        }

        // Asks for HD video: a child session of type agentVideoHD with a key of its own.
        public static void RequestVideo(string username)
        {
            string key;
            lock (NativeEngine.Lock)
            {
                NativeEngine.Visitor.childSessions.Add("agentVideoHD");
                key = NativeEngine.Visitor.key + "1";
            }
            NativeEngine.Raise(EventCode.VisitorAgentPasswordNeeded, EventType.EventInfo, "Agent video", "sessiontype", "agentVideoHD", "username", username, "sessionkey", key);
        }

        public static void SwitchAgent()
        {
            NativeEngine.Raise(EventCode.VisitorSwitchAgent, EventType.EventInfo, "Another agent took over");
        }

        public static void EndSession(string reason = "2")
        {
            NativeEngine.Disconnect(reason);
        }

        public static void FailConnection(string error)
        {
            lock (NativeEngine.Lock) NativeEngine.Visitor.connected = false;
            NativeEngine.Raise(EventCode.VisitorConnectionExceptionEvent, EventType.EventError, "Connection failed", "error", error);
        }
    }
}
