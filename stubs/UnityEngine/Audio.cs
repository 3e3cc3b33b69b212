// Stand-in for Unity's audio mixer (UnityEngine.Audio). Not Unity's code: SetFloat prints the
// exposed parameter and its value in dB; nothing is heard.
namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value)
        {
            Debug.Log($"AudioMixer.SetFloat {name} {value:0.##} dB");
            return true;
        }
    }
}
