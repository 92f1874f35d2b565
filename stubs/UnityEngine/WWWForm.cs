// Stand-in for Unity's engine (UnityEngine.WWWForm): form fields that WWW posts url-encoded.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}
