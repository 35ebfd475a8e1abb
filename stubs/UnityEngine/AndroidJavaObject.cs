// Stand-in for Unity's AndroidJavaObject: there is no Java side here. The one static field the
// game reads, the IAP manager's platformCode (the store code), is 32 (Google Play) unless the
// setting GAME_STORE_CODE gives another number.
using System;

namespace UnityEngine
{
    public partial class AndroidJavaObject : IDisposable
    {
        private string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (fieldName == "platformCode")
            {
                int code;
                string setting = Environment.GetEnvironmentVariable("GAME_STORE_CODE");
                if (string.IsNullOrEmpty(setting) || !int.TryParse(setting.Trim(), out code))
                {
                    code = 32;
                }
                return (FieldType)(object)code;
            }
            throw new Exception("java.lang.NoSuchFieldError: " + m_className + "." + fieldName);
        }

        public void Dispose()
        {
        }
    }
}
