using UnityEngine;
using UnityEngine.Audio;
using TMPro;
using Unity.Mathematics;

// This script is used to set the volume of the music to a volume selected by the player in the menu


public class SetVolume : MonoBehaviour
{
    public AudioMixer mixer;
    TextMeshProUGUI VolPercentage;


    void Start()
    {
        VolPercentage = gameObject.transform.GetChild(0).gameObject.GetComponent<TextMeshProUGUI>();
    }
    public void SetLevel(float sliderValue)
    {
        // Shows the slider as a percent, rounded up.
        VolPercentage.text = (math.ceil(sliderValue * 100)) + "%";
        // Near-zero values are shown as 0% so the label matches a practically silent mixer.
        if (sliderValue < 0.00011)
        {
            VolPercentage.text = "0%";
        }
        // Converts linear 0..1 to decibels, e.g. 0.5 gives about -6 dB and 0.0001 gives -80 dB.
        // The slider minimum must stay above zero because log10(0) is -infinity.
        mixer.SetFloat("MusicVolume", Mathf.Log10(sliderValue) * 20);
        
    }


}
