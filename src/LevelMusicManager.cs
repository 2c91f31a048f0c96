using UnityEngine;

/// <summary>
/// Plays one looping music clip by index (0 normal, 1 joy mode) on its AudioSource, at full volume
/// while the music setting is on (1) and silent while it is off.
/// </summary>
public class LevelMusicManager : MonoBehaviour
{
	static LevelMusicManager _instance;

	public AudioClip[] musicClips;

	private AudioSource musicSource;

	public static LevelMusicManager instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<LevelMusicManager>();
			}
			return _instance;
		}
	}

	void Awake(){
		if(_instance == null || _instance == this){
			_instance = this;
			DontDestroyOnLoad(this);
		}else{
			Destroy(this.gameObject);
			return;
		}
		musicSource = GetComponent<AudioSource>();
		if(musicSource == null) musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
	}

	public void PlayActionMusic(int index){
		if(musicClips == null || index < 0 || index >= musicClips.Length) return;
		// The same music carries on across scenes instead of starting over.
		if(musicSource.isPlaying && musicSource.clip == musicClips[index]) return;
		musicSource.clip = musicClips[index];
		setVolume();
		musicSource.Play();
	}

	public void Stop(){
		musicSource.Stop();
	}

	public void setVolume(){
		musicSource.volume = GameStateManager.instance.getSettingMusic() == 1 ? 1f : 0f;
	}
}
