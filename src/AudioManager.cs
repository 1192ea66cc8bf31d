using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays music with crossfades and named sound effects; on/off settings live in PlayerPrefs and
/// default to on.
/// </summary>
public class AudioManager : MonoBehaviour
{

	public static AudioManager instance;

	public GameObject MUSIC;
	public GameObject SFX;

	private string CurrentMusic = string.Empty;
	private string NextMusic;

	public Dictionary<string, AudioSource> Music = new Dictionary<string, AudioSource>();
	public Dictionary<string, AudioSource> Sfx = new Dictionary<string, AudioSource>();
    public static bool sfxOn
    {
        get{            return PlayerPrefs.GetInt("sfxOn", 1) == 1 ? true : false;        }
    }
    public static bool musicOn
    {
        get { return PlayerPrefs.GetInt("musicOn", 1) == 1 ? true : false; }
    }

    /// <summary>
    /// Sources are keyed by GameObject name, so two children with the same name make Add throw.
    /// </summary>
    void Start ()
	{
		AudioSource[] tmpS = SFX.transform.GetComponentsInALLChildren<AudioSource> ();
		for (int i = 0; i < tmpS.Length; i++) {
			Sfx.Add (tmpS [i].name, tmpS [i]);
		}

		AudioSource[] tmp = MUSIC.transform.GetComponentsInALLChildren<AudioSource> ();
		for (int i = 0; i < tmp.Length; i++) {
			Music.Add (tmp [i].name, tmp [i]);
		}
	}

	/// <summary>
	/// Instance is set in Awake so other scripts can call the static helpers from their Start.
	/// </summary>
	void Awake ()
	{
		instance = this;
	}

	public static void playMusic (string nome, bool fadein = true)
	{
		if (instance && musicOn) {					
			instance.PlayMusic (nome, fadein);
		}
	}

    public static void stopMusic()
    {
        if (instance)
        {
            instance.spegniMusica();
        }
    }

    public static void playEffect (string nome)
	{
		if (instance && sfxOn) {
			instance.PlayEffect (nome);
		}
	}

	public static void stopEffect(string nome )
	{
		if (instance) {
			instance.StopEffect (nome);
		}
	}

	public static void playEffectLoop  (string nome)
	{
		if (instance && sfxOn) {
			instance.PlayEffectLoop(nome);
		}
	}

	public static void stopEffectLoop (string nome)
	{
		if (instance) {
			instance.StopEffectLoop (nome);
		}
	}

	public static void stopEffectNOW (string nome)
	{
		if (instance) {
			instance.StopEffectNOW (nome);
		}
	}

	public  void PlayEffect (string nome)
	{
        if (SFX.activeInHierarchy)
            Sfx [nome].Play ();
	}

	public void StopEffect (string nome)
	{
        if (SFX.activeInHierarchy)
            Sfx[nome].Stop ();
	}
	public void StopAllEffect()
    {
        if (instance && sfxOn&& SFX.activeInHierarchy)
        {
            foreach (AudioSource AS in Sfx.Values)
            {
                AS.Stop();
            }
        }   
    }
	public  void PlayEffectLoop (string nome)
	{
        if (SFX.activeInHierarchy)
        {
            AudioSource AS = SFX.transform.Find(nome).GetComponent<AudioSource>();
            AS.enabled = true;
            AS.Play();
            AS.loop = true;
        }
            
	}

	public void StopEffectLoop (string nome)
	{
        if (SFX.activeInHierarchy)
        {
            AudioSource AS = SFX.transform.Find(nome).GetComponent<AudioSource>();
            AS.loop = false;
            AS.Stop();
        }
            
	}

	public void StopEffectNOW (string nome)
	{
        if (SFX.activeInHierarchy)
        {
            AudioSource AS = SFX.transform.Find(nome).GetComponent<AudioSource>();
            AS.enabled = false;
            AS.loop = false;
            AS.Stop();
        }
       
	}

	/// <summary>
	/// With fade, the first track starts at full volume and later tracks crossfade from the current
	/// one; without fade, playback starts straight away at the track's present volume.
	/// </summary>
	public void PlayMusic (string nome, bool fadeIn)
	{
		if (fadeIn) {
			if (CurrentMusic != nome) {
				AudioSource AS = Music [nome];
				AS.Play ();
				AS.volume = 0;
                
				if (string.IsNullOrEmpty(CurrentMusic)) {
					CurrentMusic = nome;
					AS.volume = 1;
				} else {
					NextMusic = nome;
					StartCoroutine (FadeIN ());
				}
			}
		} else {
			AudioSource AS = Music [nome];
			AS.Play ();
			CurrentMusic = nome;
		}
	}

	void SwapTrack ()
	{
		
		CurrentMusic = NextMusic;
	}

	/// <summary>
	/// Moves volume by 0.01 per frame, so a full crossfade takes about 100 frames.
	/// </summary>
	IEnumerator FadeIN ()
	{
		AudioSource AudioA = Music [CurrentMusic];
		AudioSource AudioB = Music [NextMusic];
		while (AudioA.volume > 0) {
			
			AudioA.volume -= 0.01f;
			if (AudioB.volume < 1) {
				AudioB.volume += 0.01f;
			}
			yield return null;
		}
		AudioA.volume = 0;
		AudioB.volume = 1;
		AudioA.Stop ();
		CurrentMusic = NextMusic;
	}

    /// <summary>
    /// Stops the current track and saves music as off; does nothing when music is already off.
    /// </summary>
    public void spegniMusica()
    {
        if (musicOn)
        {
            Music[CurrentMusic].Stop();
            PlayerPrefs.SetInt("musicOn", 0);
        }
    }

	/// <summary>
	/// With no track played yet, starts "Menu" straight away, without the fade that would take the
	/// name already set as the current track and skip it.
	/// </summary>
	public void accendiMusica(){
        if (musicOn)
        {
            if (CurrentMusic != string.Empty)
            {
                Music[CurrentMusic].Play();
            }
            else
            {
                CurrentMusic = "Menu";
                playMusic("Menu", false);
            }
            PlayerPrefs.SetInt("musicOn", 1);
        }
	}
    /// <summary>
    /// Deactivating both parents silences all sources at once, whatever their state.
    /// </summary>
    public void pausaAudio()
    {
        SFX.SetActive(false);
        MUSIC.SetActive(false);
    }
    /// <summary>
    /// Restarts the current track without fade so music resumes after an ad.
    /// </summary>
    public void unPausaAudio()
    {
        if (sfxOn)
            SFX.SetActive(true);
        if (musicOn)
        {
            MUSIC.SetActive(true);
            PlayMusic(CurrentMusic, false);
        }      
    }
    /// <summary>
    /// Flips sfx and music separately, so if they differ they stay different.
    /// </summary>
    public void UpdateAudioSettings()
    {
       if (PlayerPrefs.GetInt("sfxOn", 1) > 0)// 1 = attivo
            PlayerPrefs.SetInt("sfxOn", 0);
       else
            PlayerPrefs.SetInt("sfxOn", 1);

        if (PlayerPrefs.GetInt("musicOn",1) > 0)
            PlayerPrefs.SetInt("musicOn", 0);
        else
            PlayerPrefs.SetInt("musicOn", 1);
    }
}
