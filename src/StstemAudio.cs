/*
 * Keeps one persistent, looping AudioSource for background music and two on/off switches, for
 * music and sound effects, stored in PlayerPrefs. InitSound loads both switches and sets any unset
 * one to 1. Create calls it, then builds the source on the first call or switches back to the
 * login clip on later calls. SetMusic swaps clips, and IsOpen plays or stops according to the
 * music switch. Play and Stop also store the switch, so they double as the user's music toggle.
 */
using UnityEngine;

public class StstemAudio : MonoBehaviour 
{
    /// <summary>
    /// SetMusic maps each value to a clip under the Resources folder "Sound/".
    /// </summary>
    public enum Music
    {
        login = 0,
        main,
        battle,
    };

	private static AudioSource city = null;


    /// <summary>
    /// -1 means not loaded yet; the getters return -1 until InitSound runs.
    /// </summary>
    private static int MusicSwitch = -1;
    private static int SoundEffectSwitch = -1;

    /// <summary>
    /// 0:没声音，1:有声音
    /// </summary>
    public static void InitSound()
    {
        MusicSwitch = PlayerPrefs.GetInt("MusicSwitch", -1);
        SoundEffectSwitch = PlayerPrefs.GetInt("SoundEffectSwitch", -1);
        if (MusicSwitch == -1)
        {
            PlayerPrefs.SetInt("MusicSwitch", 1);
            MusicSwitch = 1;
        }
        if (SoundEffectSwitch == -1)
        {
            PlayerPrefs.SetInt("SoundEffectSwitch", 1);
            SoundEffectSwitch = 1;
        }
    }


	public static void Create()
	{
        InitSound();
		// Only the first call builds the source; later calls reuse the static one.
		if(city == null)
		{
			GameObject go = new GameObject("Sound");
			go.transform.position = Vector3.zero;
			city = go.AddComponent(typeof(AudioSource)) as AudioSource;
            city.clip = Resources.Load("Sound/Login") as AudioClip;
			city.playOnAwake = false;
			// Doppler and pan level 0 keep the music non-positional, so the object's position does
			// not matter.
			city.dopplerLevel = 0;
			city.panLevel = 0;
			city.rolloffMode = AudioRolloffMode.Linear;
			city.loop = true;
			
			// Keeps the source across scene loads so the static reference stays valid.
			DontDestroyOnLoad(city.gameObject);
            IsOpen();
		}
        else
        {
            SetMusic(StstemAudio.Music.login);
        }
       
	}

    public static void SetMusicSwitch(int i)
    {
        PlayerPrefs.SetInt("MusicSwitch", i);
        MusicSwitch = i;
    }
    public static void SetSoundEffectSwitch(int i)
    {
        PlayerPrefs.SetInt("SoundEffectSwitch", i);
        SoundEffectSwitch = i;
    }
    public static int GetMusicSwitch()
    {
        return MusicSwitch;
    }
    public static int GetSoundEffectSwitch()
    {
        return SoundEffectSwitch;
    }

	public static void Play()
	{
		if(city != null)
			city.Play();
        // Sets the switch to 1 even when no source exists yet.
        SetMusicSwitch(1);
        
        
	}
	
	public static void Stop()
	{
		if(city != null)
        {
			city.Stop();
            
        }
            
        SetMusicSwitch(0);
	}
	
	public static void IsOpen()
	{
        if (MusicSwitch==1)//开启
		{
			Play();
		}
		else 
		{
			Stop();
		}
	}

    /// <summary>
    /// 音效
    /// </summary>
    public static void IsEffectOpen()
    {
        // Writes back the current value, turning any value other than 1 into 0.
        if (SoundEffectSwitch == 1)
        {
            SetSoundEffectSwitch(1);
        }
        else
        {
            SetSoundEffectSwitch(0);
        }
    }

    public static void SetMusic(Music music)
    {
        if (city != null)
        {
            if (music == Music.login)
            {
                city.clip = Resources.Load("Sound/Login") as AudioClip;
            }
            else if (music == Music.main)
            {
                city.clip = Resources.Load("Sound/Main") as AudioClip;
            }
            else if (music == Music.battle)
            {
                city.clip = Resources.Load("Sound/Battle") as AudioClip;
            }
            // A clip change restarts playback, or stops it if music is switched off.
            IsOpen();
        }
    }

   
}
