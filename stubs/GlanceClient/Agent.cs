// Stand-in for the agent at the other end of a visitor session, part of the native client engine's stand-in:
// a test or a run plays the agent with these calls, and the visitor hears of each through Visitor.OnEvent.
namespace Glance
{
    public static class Agent
    {
        public static void Join()
        {
            Module1.Raise(EventCode.VisitorAgentJoinedEvent, EventType.EventInfo, "Agent joined the session");
        }

        // Asks for HD video: a child session of type agentVideoHD with a key of its own.
        public static void RequestVideo(string username)
        {
            string key;
            lock (Module1.Lock)
            {
                Module1.Visitor.childSessions.Add("agentVideoHD");
                key = Module1.Visitor.key + "1";
            }
            Module1.Raise(EventCode.VisitorAgentPasswordNeeded, EventType.EventInfo, "Agent video", "sessiontype", "agentVideoHD", "username", username, "sessionkey", key);
        }

        public static void SwitchAgent()
        {
            Module1.Raise(EventCode.VisitorSwitchAgent, EventType.EventInfo, "Another agent took over");
        }

        public static void EndSession(string reason = "2")
        {
            Module1.Disconnect(reason);
        }

        public static void FailConnection(string error)
        {
            lock (Module1.Lock) Module1.Visitor.connected = false;
            Module1.Raise(EventCode.VisitorConnectionExceptionEvent, EventType.EventError, "Connection failed", "error", error);
        }
    }
}
