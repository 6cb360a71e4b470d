using UnityEngine;

public class RandomAudio : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        // Random.Range with ints excludes the max, so every clip can be picked.
        if (GetComponent<AudioSource>().playOnAwake == false)
        {
            GetComponent<AudioSource>().clip = soundtrack[Random.Range(0, soundtrack.Length)];
            GetComponent<AudioSource>().Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // A new random clip starts when playback ends; an empty soundtrack throws.
        if (GetComponent<AudioSource>().isPlaying == false)
        {
            GetComponent<AudioSource>().clip = soundtrack[Random.Range(0, soundtrack.Length)];
            GetComponent<AudioSource>().Play();
        }
    }

    public AudioClip[] soundtrack;
}
