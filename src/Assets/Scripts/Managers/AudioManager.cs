/*
 * Owns one audio listener, a fixed pool of effect sources, a separate source for grouping-bonus
 * sounds, and two music sources that take turns so one can fade out while the other fades in.
 * Music plays either as a single track or as a named sequence; Update moves the sequence on when
 * the current source ends, and each track change starts a crossfade coroutine holding a ticket, so
 * only the newest fade finishes. Effects are handed out as integer instance IDs that callers pass
 * back to pause, resume, stop, repitch or change volume. Awake builds every source the other
 * methods index into, and the object survives scene loads.
 */
using UnityEngine;
using System.Collections;

public class AudioManager : MonoBehaviour {
	/// <summary>
	/// The pool is built once in Awake with this many sources and the shown code never grows it;
	/// when every source is playing or paused, PlaySound returns -1.
	/// </summary>
	private const int initialSfxCount = 10;

	private AudioListener listener;
	private AudioSource[] musicSources;
	/// <summary>
	/// Index of the source Update watches for the end of a track.
	/// </summary>
	private int currentMusicSource;
	/// <summary>
	/// Slot AssignClipToMusicSource fills when the clip is not already loaded; after PlayMusicTrack
	/// it always points at the other source.
	/// </summary>
	private int nextMusicSource;

	/// <summary>
	/// Target volume that crossfades rise to; it is read on every fade step, so changing it
	/// mid-fade changes where the fade ends.
	/// </summary>
	private float musicVolume = 1;
	/// <summary>
	/// PlayMusicSequence ignores a call that repeats this name; StopMusic empties it so the same
	/// sequence can start again.
	/// </summary>
	private string musicSequenceName = string.Empty;
	private AudioClip[] musicSequence;
	/// <summary>
	/// Set to -1 while an intro plays, so Update's increment lands on clip 0.
	/// </summary>
	private int musicSequenceIndex;
	private bool loopMusicSequence;
	private MusicPlayState musicPlayState;
	/// <summary>
	/// Each crossfade takes the next value as its ticket; an older fade stops touching volumes once
	/// a newer one has started.
	/// </summary>
	private int crossfadeCount;

	private SoundInstance[] sfxInstances;
	
	private AudioSource groupBonusSource;
	
	private bool applicationPaused;
		
	// ----------------------------------------------------------------------
	// Данный enum определяет состояния проигрывателя музыки.
	// ----------------------------------------------------------------------
	private enum MusicPlayState {
		/// <summary>
		/// Update advances the music only in PLAYING or PLAYING_INTRO.
		/// </summary>
		STOPPED, PAUSED, PLAYING, PLAYING_INTRO
	};


	// ----------------------------------------------------------------------
	// Срабатывает при инициализации компонента.
	// ----------------------------------------------------------------------
	void Awake () {
		listener = gameObject.AddComponent<AudioListener>();
		listener.velocityUpdateMode = AudioVelocityUpdateMode.Fixed;

		// Each pool entry gets its own child object and AudioSource, so effects play
		// independently.
		sfxInstances = new SoundInstance[initialSfxCount];
		for(int soundSource = 0; soundSource < sfxInstances.Length; soundSource ++){
			GameObject sfxSource = new GameObject("SFX_Source");
			sfxSource.transform.parent = transform;
			sfxInstances[soundSource] = new SoundInstance();
			sfxInstances[soundSource].audioSource = sfxSource.AddComponent<AudioSource>();
		}

		GameObject groupBonusSFXSource = new GameObject("GroupSFX_Source");
		groupBonusSFXSource.transform.parent = transform;
		groupBonusSource = groupBonusSFXSource.AddComponent<AudioSource>();
				
		musicSources = new AudioSource[2];

		for(int soundSource = 0; soundSource < musicSources.Length; soundSource ++){
			GameObject song = new GameObject("Music_Source");
			song.transform.parent = transform;
			musicSources[soundSource] = song.AddComponent<AudioSource>();
		}
		currentMusicSource = 0;
		nextMusicSource = 0;

		musicPlayState = MusicPlayState.STOPPED;
		
		// Keeps this object and its child sources across scene loads; OnLevelWasLoaded resets
		// their state instead.
		DontDestroyOnLoad(gameObject);
	}

	// ----------------------------------------------------------------------
	// Срабатывает при старте работы компонента.
	// ----------------------------------------------------------------------
	void Start () {
		// Reads the saved audio flag, which needs the profile manager ready before this Start
		// runs; Mute then writes the same flag back.
		Mute(!Managers.Profile.Settings_GetAudio());
	}

	// ----------------------------------------------------------------------
	// Срабатывает при деактивации компонента.
	// ----------------------------------------------------------------------
	void OnDisable (){
		if(groupBonusSource != null){
			groupBonusSource.Stop();
			groupBonusSource.clip = null;
		}

		for(int soundSource = 0; soundSource < sfxInstances.Length; soundSource ++){
			if(sfxInstances[soundSource].audioSource != null){
				sfxInstances[soundSource].audioSource.Stop();
				sfxInstances[soundSource].audioSource.clip = null;
			}
			sfxInstances[soundSource].userCount = 0;
		}
	}

	
	/// <summary>
	/// Resets pitch and volume on both music sources without stopping them, so a track keeps
	/// playing into the new scene; mute is a separate property and is kept. Every effect is stopped
	/// and its pause flag cleared.
	/// </summary>
	void OnLevelWasLoaded (){
		for(int i = 0; i < musicSources.Length; i ++){
			musicSources[i].pitch = 1;
			musicSources[i].volume = 1;
		}
		musicVolume = 1;
		
		for(int i = 0; i < sfxInstances.Length; i ++){
			sfxInstances[i].audioSource.Stop();
			sfxInstances[i].userCount = 0;
			sfxInstances[i].isPaused = false;
		}
		
		groupBonusSource.Stop();
	}
	
	void OnApplicationPause (bool paused){
		// Read by Update so a source that looks stopped while the app is paused does not advance
		// the sequence.
		applicationPaused = paused;
	}
		
	void Update () {
		// Either check counts as the end of the track; PlayMusicTrack sets the position to 1, so a
		// track that has just started is not read as ended.
		if(musicSources[currentMusicSource].timeSamples == 0 || musicSources[currentMusicSource].isPlaying == false){
			if(!applicationPaused && musicPlayState != MusicPlayState.STOPPED && musicPlayState != MusicPlayState.PAUSED){
				// Without a sequence there is nothing to move on to, so the player drops to
				// STOPPED.
				if(musicSequence == null){
					musicPlayState = MusicPlayState.STOPPED;
					return;
				}
				
				// When the intro ends the state becomes PLAYING and falls through, so the same
				// frame starts clip 0.
				if(musicPlayState == MusicPlayState.PLAYING_INTRO){
					musicPlayState = MusicPlayState.PLAYING;
				}
	
				if(musicPlayState == MusicPlayState.PLAYING){
					musicSequenceIndex ++;
					// With three clips, ending clip 2 makes the index 3; that wraps to 0 when
					// looping and stops the player otherwise.
					if(musicSequenceIndex >= musicSequence.Length){
						if(loopMusicSequence == true){
							musicSequenceIndex = 0;
						}else{
							musicPlayState = MusicPlayState.STOPPED;
							return;
						}
					}
	
					// Sequence clips start without looping, so each one ends and Update sees it.
					PlayMusicTrack(musicSequence[musicSequenceIndex], false, 0);
				}
			}
		}
	}
		
	/// <summary>
	/// Static, so it is shared by every AudioManager and never reset; each new effect gets the next
	/// value as its ID.
	/// </summary>
	static int sfxInstanceCounter = 0;

	// ==================================================================================================================
	// Mute.
	// ==================================================================================================================
	public void Mute(bool pMute) {
		// Effects get Settings.Audio.sfxVolume or 0, while music is muted rather than zeroed, so
		// musicVolume is kept. Both flags get the same value, so saving only sfxEnabled records
		// both.
		Settings.Audio.sfxEnabled = !pMute;
		Managers.Audio.SetSfxVolume(Settings.Audio.sfxEnabled?Settings.Audio.sfxVolume:0);
				
		Settings.Audio.musicEnabled = !pMute;
		Managers.Audio.MuteMusicSources(!Settings.Audio.musicEnabled);
		
		Managers.Profile.Settings_SetAudio(Settings.Audio.sfxEnabled);
	}

	// ==================================================================================================================
	// SetMusicVolume.
	// ==================================================================================================================
	public void SetMusicVolume(float volume){
		// A running crossfade overwrites these volumes on its next step.
		musicVolume = volume;

		for(int i = 0; i < musicSources.Length; i ++){
			musicSources[i].volume = musicVolume;
		}
	}

	// ==================================================================================================================
	// MuteMusicSources.
	// ==================================================================================================================
	public void MuteMusicSources(bool mute){
		for(int i = 0; i < musicSources.Length; i ++){
			musicSources[i].mute = mute;
		}
	}

	#region MUSIC
	public void PlayMusic(AudioClip musicClip){
		// The single-argument form loops and starts at once with no fade.
		PlayMusic(musicClip, true, 0);
	}

	public void PlayMusic(AudioClip musicClip, bool loop){
		PlayMusic(musicClip, loop, 0);
	}

	public void PlayMusic(AudioClip musicClip, bool loop, float crossfadeTime){
		PlayMusicTrack(musicClip, loop, crossfadeTime);
	}
	
	public void PlayMusicSequence(string sequenceName, AudioClip introClip, AudioClip[] musicClips, bool loopMusicClips, float crossfadeTime, bool randomTime){
		// A repeated name does nothing, so calling this again on scene entry does not restart the
		// music.
		if(musicSequenceName != sequenceName){
			musicSequenceName = sequenceName;
			musicSequence = musicClips;
			loopMusicSequence = loopMusicClips;
			
			// With an intro, the intro plays once first; the clip array is only read later by
			// Update.
			if(introClip != null){
				musicPlayState = MusicPlayState.PLAYING_INTRO;
				PlayMusicTrack(introClip, false, crossfadeTime);
				musicSequenceIndex = -1;
			}else{
				// Without an intro, musicClips must contain at least one clip.
				musicSequenceIndex = 0;
				if(randomTime == true){
					// Random.Range with ints excludes the upper bound, so this is always a valid
					// index.
					musicSequenceIndex = Random.Range(0, musicClips.Length);
				}
				
				AudioClip musicClip = musicClips[musicSequenceIndex];
				PlayMusicTrack(musicClip, false, crossfadeTime);
				musicPlayState = MusicPlayState.PLAYING;
			}
			
			if(randomTime == true){
				// Seeks the source that just started, which is the intro when there is one. The
				// start sample falls between 1 and samples-1, so it never lands on 0, which Update
				// would read as the end.
				int randomSample = Random.Range(1, musicSources[currentMusicSource].clip.samples);
				musicSources[currentMusicSource].timeSamples = randomSample;
			}
		}
	}

	public void StopMusic(float fadeOutTime){
		musicSequenceName = string.Empty;
		musicSequence = null;
		
		// Index -1 matches no source, so every source fades from its current volume to zero and is
		// then stopped and cleared.
		StartCoroutine(CrossfadeMusicTracks(-1, fadeOutTime));
		musicPlayState = MusicPlayState.STOPPED;
	}
	
	void PlayMusicTrack(AudioClip musicClip, bool loop, float crossfadeTime){
		// StartCoroutine runs the crossfade up to its first yield at once, so the chosen source is
		// already playing before it is marked current.
		int musicSourceIndex = AssignClipToMusicSource(musicClip, loop);
		
		StartCoroutine(CrossfadeMusicTracks(musicSourceIndex, crossfadeTime));
		
		currentMusicSource = musicSourceIndex;
		// With two sources this alternates: 0 gives 1 and 1 gives 0.
		nextMusicSource = (currentMusicSource + 1) % musicSources.Length;

		// Set after Play so Update's zero-position check does not fire on a track that has just
		// started.
		musicSources[currentMusicSource].timeSamples = 1;
	}
	
	IEnumerator CrossfadeMusicTracks(int musicSourceIndex, float crossfadeDuration){
		int crossfade = ++crossfadeCount;
		float crossfadeTimer = 0;
		// Starting volumes are snapshotted so each outgoing source fades linearly from where it
		// was.
		float[] initialVolumes = new float[musicSources.Length];
		for(int i = 0; i < musicSources.Length; i ++){
			initialVolumes[i] = musicSources[i].volume;
		}
		
		if(musicSourceIndex >= 0 && musicSourceIndex < musicSources.Length){
			musicSources[musicSourceIndex].Play();
		}
		
		// With a duration of 0 the loop is skipped and the final volumes apply at once. For a 2 s
		// fade at 0.5 s, the incoming source is at 25% of musicVolume and the others are at 75% of
		// their starting volume.
		while(crossfadeTimer < crossfadeDuration && crossfade == crossfadeCount){
			for(int i = 0; i < musicSources.Length; i ++){
				if(i == musicSourceIndex){
					musicSources[i].volume = Mathf.Lerp(0, musicVolume, crossfadeTimer/crossfadeDuration);
				}else{
					musicSources[i].volume = Mathf.Lerp(initialVolumes[i], 0, crossfadeTimer/crossfadeDuration);
				}
			}
			
			crossfadeTimer += Time.deltaTime;
			yield return null;
		}
		
		// a later crossfade has taken the sources over
		if(crossfade != crossfadeCount){
			yield break;
		}
		
		// The target ends at musicVolume; every other source is silenced, stopped and loses its
		// clip, so AssignClipToMusicSource will not find the old clip there later.
		for(int i = 0; i < musicSources.Length; i ++){
			if(i == musicSourceIndex){
				musicSources[i].volume = musicVolume;
			}else{
				musicSources[i].volume = 0;
				musicSources[i].clip = null;
				musicSources[i].Stop();
			}
		}
	}
	
	int AssignClipToMusicSource(AudioClip musicClip, bool loop){
		// If the clip is already on a source, for example one still fading out, that source is
		// reused and only its loop flag changes.
		for(int i = 0; i < musicSources.Length; i ++){
			if(musicSources[i].clip == musicClip){
				musicSources[i].loop = loop;
				return i;
			}
		}
			
		musicSources[nextMusicSource].clip = musicClip;
		musicSources[nextMusicSource].loop = loop;
		return nextMusicSource;
	}
	#endregion

	#region SOUNDS
	public void SetSfxVolume(float newSfxVolume){
		for(int i = 0; i < sfxInstances.Length; i ++){
			// PlaySound resets a source's volume to 1 each time it starts a sound, so this value
			// holds only until then.
			sfxInstances[i].audioSource.volume = newSfxVolume;
		}
		
		groupBonusSource.volume = newSfxVolume;
	}
	
	public void SetSfxVolume(int instanceID, float newSfxVolume){
		// -1 is the ID PlaySound returns on failure. Only the first matching source changes.
		if(instanceID == -1) return;
		for(int i = 0; i < sfxInstances.Length; i ++){
			if(sfxInstances[i].instanceID == instanceID && sfxInstances[i].audioSource != null){
				sfxInstances[i].audioSource.volume = newSfxVolume;
				break;
			}
		}			
	}

	public void PlaySoundDelay(AudioClip soundClip,float delay){
		// The sound goes through PlaySound after the wait, so the enabled flag and a free source
		// are checked at play time, and the ID is discarded.
		StartCoroutine(DoPlaySoundDelay(soundClip,delay));
	}

	public int PlaySound(AudioClip soundClip){
		return PlaySound(soundClip, false, false);
	}
	
	public int PlaySound(AudioClip soundClip, bool shareInstance){
		return PlaySound(soundClip, shareInstance, false);
	}

	public int PlaySound(AudioClip soundClip, bool shareInstance, bool loop){
		// Returns -1 when effects are disabled, the clip is null or no source is free.
		if(!Settings.Audio.sfxEnabled) return -1;
		
		if(soundClip == null) return -1;
		
		SoundInstance freeSfxInstance = null;
		for(int i = 0; i < sfxInstances.Length; i ++){
			// With sharing, a source already playing this clip is returned with its existing ID
			// and one more user, even if a free source was passed earlier in the scan.
			if(shareInstance == true && sfxInstances[i].audioSource.clip == soundClip && sfxInstances[i].audioSource.isPlaying == true){
				sfxInstances[i].userCount ++;
				return sfxInstances[i].instanceID;
			}
			
			// A paused source is not playing but is still taken, so it is skipped. The loop keeps
			// overwriting, so the last free source in the array wins.
			if(sfxInstances[i].audioSource.isPlaying == false && sfxInstances[i].isPaused == false){
				freeSfxInstance = sfxInstances[i];
			}
		}
		
		if(freeSfxInstance == null) return -1;
		
		// A fresh ID means IDs given for earlier sounds on this source no longer match it.
		freeSfxInstance.instanceID = sfxInstanceCounter;
		sfxInstanceCounter ++;
		
		freeSfxInstance.userCount = 1;
		freeSfxInstance.audioSource.clip = soundClip;
		freeSfxInstance.audioSource.loop = loop;
		// Pitch and volume are reset on every start.
		freeSfxInstance.audioSource.pitch = 1.0f;
		freeSfxInstance.audioSource.volume = 1.0f;
		freeSfxInstance.audioSource.Play();
		
		return freeSfxInstance.instanceID;
	}

	public void PauseSound(int instanceID){
		if(instanceID == -1) return;
		
		for(int i = 0; i < sfxInstances.Length; i ++){
			if(sfxInstances[i].instanceID == instanceID){
				// The flag keeps PlaySound from reclaiming the paused source. Every source with
				// this ID is affected.
				sfxInstances[i].isPaused = true;
				sfxInstances[i].audioSource.Pause();
			}
		}
	}

	public void ResumeSound(int instanceID){
		if(instanceID == -1) return;
		
		for(int i = 0; i < sfxInstances.Length; i ++){
			if(sfxInstances[i].instanceID == instanceID){
				sfxInstances[i].isPaused = false;
				sfxInstances[i].audioSource.Play();
			}
		}
	}

	public void StopSound(int instanceID){
		if(instanceID == -1) return;
		
		for(int i = 0; i < sfxInstances.Length; i ++){
			if(sfxInstances[i].instanceID == instanceID && sfxInstances[i].audioSource != null){
				// The source stops only when the last user stops it: two shared users give a count
				// of 2, and the first StopSound only brings it to 1.
				sfxInstances[i].userCount --;
				if(sfxInstances[i].userCount == 0){
					sfxInstances[i].isPaused = false;
					sfxInstances[i].audioSource.Stop();
				}
			}
		}
	}
	
	public void SetSoundPitch(int instanceID, float pitch){
		if(instanceID == -1) return;
		for(int i = 0; i < sfxInstances.Length; i ++){
			if(sfxInstances[i].instanceID == instanceID && sfxInstances[i].audioSource != null){
				sfxInstances[i].audioSource.pitch = pitch;
				break;
			}
		}			
	}
	
	int GetNumPlayingInstances(AudioClip clip){
		int num = 0;
		for(int i = 0; i < sfxInstances.Length; i ++){
			// Counts pool sources that hold this clip and are playing it.
			if(sfxInstances[i].audioSource.clip == clip && sfxInstances[i].audioSource.isPlaying == true){
				num ++;
			}
		}
		return num;
	}

	IEnumerator DoPlaySoundDelay(AudioClip soundClip, float delay){
		yield return new WaitForSeconds(delay);
		
		PlaySound(soundClip);
	}
	#endregion

	public void PlayGroupingBonusSound(AudioClip sound, float delay){
		// The enabled flag is checked when the sound is scheduled, not when it plays.
		if(!Settings.Audio.sfxEnabled) return;
		
		StartCoroutine(DoPlayGroupingBonusSound(sound, delay));
	}
	
	IEnumerator DoPlayGroupingBonusSound(AudioClip sound, float delay){
		yield return new WaitForSeconds(delay);
		
		// While the bonus source is still playing, the new sound is dropped, not queued.
		if(!groupBonusSource.isPlaying){
			groupBonusSource.clip = sound;
			groupBonusSource.Play();
		}
	}
}

/// <summary>
/// Bookkeeping for one pool slot: the ID of the sound it last started, how many callers share it,
/// and whether it was paused by PauseSound.
/// </summary>
public class SoundInstance {
	public bool isPaused = false;
	public int instanceID = 0;
	public int userCount = 0;
	public AudioSource audioSource = null;
}
