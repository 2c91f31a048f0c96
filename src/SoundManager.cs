/*
 * Keeps one SoundManager alive across scene loads and plays clips by list and index. The static
 * instance is looked up lazily when no Awake has stored it yet. Awake keeps the first instance,
 * destroys the whole GameObject of any later copy, and sets up the two AudioSources. Every play
 * goes through playClip or playLoop, which do nothing when the setting is off, the list is missing
 * or the index is out of range. The *Delay and *Loop coroutines wait only when they are run
 * through StartCoroutine.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the effect clips of the four lists by index while the sound setting is on (1). One-shot
/// effects share one AudioSource; the looping effect (planet or puzzle) has its own.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static class CCommon
	{
		public const int BTNPOP = 0;
	}

	static SoundManager _instance;

	public AudioClip[] commonSounds;
	public AudioClip[] mapSounds;
	public AudioClip[] planetSounds;
	public AudioClip[] puzzleSounds;

	private AudioSource effectSource;
	private AudioSource loopSource;

	public static SoundManager instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<SoundManager>();
			}
			return _instance;
		}
	}

	void Awake(){
		if(_instance == null || _instance == this){
			_instance = this;
			// Called on the component, this keeps its whole GameObject, together with both
			// AudioSources, alive across scene loads.
			DontDestroyOnLoad(this);
		}else{
			Destroy(this.gameObject);
			return;
		}
		// An AudioSource already on the object is reused for the one-shots, and the loop always
		// gets a new source of its own, so stopping a loop never cuts off one-shot effects.
		effectSource = GetComponent<AudioSource>();
		if(effectSource == null) effectSource = gameObject.AddComponent<AudioSource>();
		loopSource = gameObject.AddComponent<AudioSource>();
		loopSource.loop = true;
	}

	private bool soundOn(){
		return GameStateManager.instance.getSettingSound() == 1;
	}

	private void playClip(AudioClip[] clips, int id){
		if(!soundOn() || clips == null || id < 0 || id >= clips.Length) return;
		effectSource.PlayOneShot(clips[id]);
	}

	private void playLoop(AudioClip[] clips, int id){
		// The planet and puzzle loops share loopSource, so starting either one replaces whichever
		// is playing. Either stop method stops it, and turning the setting off stops nothing that
		// is already looping.
		if(!soundOn() || clips == null || id < 0 || id >= clips.Length) return;
		loopSource.clip = clips[id];
		loopSource.Play();
	}

	public void playCommonSound(int id){
		playClip(commonSounds, id);
	}

	// Called by the sound toggle before it saves the new setting.
	public void playCommonSound2(int id){
		playClip(commonSounds, id);
	}

	public IEnumerator playCommonSoundDelay(int id, float delay){
		yield return new WaitForSeconds(delay);
		playCommonSound(id);
	}

	public void playMapSound(int id){
		playClip(mapSounds, id);
	}

	public void playPlanetSound(int id){
		playClip(planetSounds, id);
	}

	public IEnumerator playPlanetSoundDelay(int id, float delay){
		yield return new WaitForSeconds(delay);
		playPlanetSound(id);
	}

	public IEnumerator playPlanetSoundLoop(int id, float delay){
		yield return new WaitForSeconds(delay);
		playLoop(planetSounds, id);
	}

	public void stopPlanetSoundLoop(){
		loopSource.Stop();
	}

	public void playPuzzleSound(int id){
		playClip(puzzleSounds, id);
	}

	public IEnumerator playPuzzleSoundDelay(int id, float delay){
		yield return new WaitForSeconds(delay);
		playPuzzleSound(id);
	}

	public void playPuzzleSoundLoop(int id){
		playLoop(puzzleSounds, id);
	}

	public void stopPuzzleSoundLoop(){
		loopSource.Stop();
	}
}
