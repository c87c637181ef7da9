/*
 * Switches an exposed mixer parameter between 0 dB and -80 dB, the bottom of the mixer's volume
 * range, and shows the Yes or No object to match. Start reads the initial state from whether Yes
 * is active.
 */
using UnityEngine;
using UnityEngine.Audio;

public class audio : MonoBehaviour
{
    [SerializeField]
    //Mixer-Audio
    public AudioMixer mixer;
    [SerializeField]
    //string PlayerPrefs/Save
    public string parameterName = "Master";
    bool Audio = true;
    public GameObject Yes, No;
    //SFX etc
    public void AudioChang(bool mute)
    {
        // Each call flips the state, so two calls restore the original volume.
        Audio = !Audio;
        if (Audio == true)
        {
            mixer.SetFloat(parameterName, 0);

        }
        else
        {
            mixer.SetFloat(parameterName, -80);

        }
        if (Audio == true)
        {
            Yes.SetActive(true);
            No.SetActive(false);
        }
        else
        {
            Yes.SetActive(false);
            No.SetActive(true);
        }
    }
    void Start()
    {
        if(Yes.activeInHierarchy == true)
        {
            Audio = true;
        }
        else
        {
            Audio = false;
        }
    }
}
