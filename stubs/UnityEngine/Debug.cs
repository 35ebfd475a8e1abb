// Stand-in for the Unity engine: Debug logging; every line goes through Engine.output.
namespace UnityEngine
{
    public partial class Debug
    {
        static string Text(object message)
        {
            return message != null ? message.ToString() : "Null";
        }

        public static void Log(object message) { Engine.output(Text(message)); }

        public static void LogWarning(object message) { Engine.output(Text(message)); }

        public static void LogError(object message) { Engine.output(Text(message)); }
    }
}
