using UnityEngine;
using UnityEngine.UIElements;
using Image = UnityEngine.UI.Image;

/// <summary>
/// Plays interface sounds by name so UI events can share one audio source.
/// </summary>
public class LobbySoundScript : MonoBehaviour
{
    [SerializeField]
    private AudioSource lobbyAudioSource = null;
    [SerializeField]
    private AudioClip clickSound = null;
    [SerializeField]
    private AudioClip hoverSound = null;
    [SerializeField]
    private AudioClip typeSound = null;


    //This is our way of calling onInteractSounds from within the game, so that we can play a variety of sounds without disconnecting the events from their intended targets.
    public void Play(string sound)
    {
        // Names are case-sensitive; an unknown name only logs a warning and plays nothing.
        switch (sound){
            case "click":
                lobbyAudioSource.PlayOneShot(clickSound);
                break;
            case "hover":
                lobbyAudioSource.PlayOneShot(hoverSound);
                break;
            case "type":
                lobbyAudioSource.PlayOneShot(typeSound);
                break;
            default:
                Debug.LogWarning("Attempting to run unknown sound " + sound);
                break;
        }
    }
}
