namespace UnityEngine { public static partial class Engine { } }
