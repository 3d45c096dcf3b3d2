/*
 * Plays sound effects and music through a growing pool of AudioSources; source 0 is kept for
 * one-shot effects and the rest carry continuous clips. playContinuousSound must be called every
 * frame for a clip to keep playing. Update stops and forgets any clip not requested since the
 * previous Update, then clears the flags for the next round. Effect volumes are scaled by
 * getGlobalVolume, music volumes by TheGame.MusicVolume.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Set by the constructor, so Get returns the most recently constructed instance.
	/// </summary>
	static SoundManager instance;

	public List<AudioSource> AudioSources = new List<AudioSource>();

	float userSoundVolume = 0.6f;
	float gameSoundVolume = 1.0f;

	
	/// <summary>
	/// Reusable snapshot of the playedInstances keys, so Update can remove entries without changing
	/// the dictionary while enumerating it; it grows but never shrinks, and unused slots are null.
	/// </summary>
	AudioClip[] playedInstancesKeys = new AudioClip[1]; 
	/// <summary>
	/// The value is true when the clip was requested since the last Update.
	/// </summary>
	Dictionary<AudioClip, bool> playedInstances = new Dictionary<AudioClip, bool>();
	
	public SoundManager()
	{
		instance = this;
	}

	public static SoundManager Get
	{
		get
		{
			return instance;
		}
	}
	
	// Use this for initialization
	public void Start () 
	{
		AddAudioSource();
	}

	private void AddAudioSource()
	{
		// Every source created here loops, including source 0, which playSingleSound uses for
		// PlayOneShot.
		AudioSources.Add((Object.Instantiate(Level.LoadResource("Prefabs/AudioSource")) as GameObject).GetComponent<AudioSource>());
		AudioSources.Last().loop = true;
	}
	
	public float UserSoundVolume
	{
		get
		{
			return userSoundVolume;
		}
		set
		{
			// Clamped to 0–1, but Update overwrites it from TheGame.SoundVolume every frame.
			userSoundVolume = Mathf.Clamp(value, 0, 1.0f);
		}
	}

	public float GameVolume
	{
		get
		{
			return gameSoundVolume;
		}
		set
		{
			gameSoundVolume = value;
		}
	}

	// Update is called once per frame
	public void Update() 
	{
		userSoundVolume = TheGame.SoundVolume;

		//Stop all instances that are not playing anymore
		if(playedInstances.Keys.Count > playedInstancesKeys.Length)
			playedInstancesKeys = new AudioClip[playedInstances.Keys.Count];
		
		for(int i=0; i<playedInstancesKeys.Length; i++)
			playedInstancesKeys[i] = null;
		
		playedInstances.Keys.CopyTo(playedInstancesKeys, 0);

		foreach(AudioClip instance in playedInstancesKeys)
		{
			if(instance != null && playedInstances[instance]==false)
			{
				foreach(AudioSource audioSource in AudioSources)
				{
					if(audioSource.clip == instance)
						audioSource.Stop();
				}
				
				playedInstances.Remove(instance);
			}
		}
		
		// Surviving clips are reset to false, so each must be requested again before the next
		// Update.
		for(int i=0; i<playedInstancesKeys.Length; i++)
			playedInstancesKeys[i] = null;
		
		playedInstances.Keys.CopyTo(playedInstancesKeys, 0);

		foreach(AudioClip instance in playedInstancesKeys)
		{
			if(instance!=null)
				playedInstances[instance] = false;
		}
	}

	float getGlobalVolume() {
		// Example: user volume 0.6 and game volume 1.0 give 0.6 * 0.1 * 1.0 = 0.06.
		return userSoundVolume * 0.1f  * gameSoundVolume; 
	}
	
	public void playSingleSound(AudioClip soundEffect, float volume = 1.0f)
	{
		AudioSources[0].PlayOneShot(soundEffect, volume * getGlobalVolume());
	}

	public void setClipSoundVolume(AudioClip audioClip, float volume) {
		for(int i=0;i<AudioSources.Count;i++) {
			if(AudioSources[i].clip==audioClip) {
				// Music clips, or any clip when Level.Get is null, use TheGame.MusicVolume * 0.1
				// instead.
				if(Level.Get != null && (audioClip!=Level.Get.ingameMusic && audioClip!=TheGame.Get.menuMusic)) {
					AudioSources[i].volume = volume * getGlobalVolume();		
				} else {
					AudioSources[i].volume = volume * TheGame.MusicVolume * 0.1f;		
				}
			}
		}
	}
	
 	public void playContinuousSound(AudioClip soundEffectInstance, float volume = 1.0f) {
		if(playedInstances.ContainsKey(soundEffectInstance) == false)
		{
			playedInstances.Add(soundEffectInstance, true);
			AudioSource source = GetFreeAudioSource();
			source.clip = soundEffectInstance;
			source.volume = volume * getGlobalVolume();
			source.Play();
			source.loop = true;
		}
		else
		{
			// Already playing: only mark it requested so the next Update keeps it.
			playedInstances[soundEffectInstance] = true;
		}
	}

	//Avoid bug where bulled falling mr. punch sound is playing indefinitely
	private AudioSource GetFreeAudioSource()
	{
		//First audiosource not counted
		for(int i = 1; i< AudioSources.Count; i++) {
			AudioSource source = AudioSources[i];
			if(!source.isPlaying) {
				return source;
			}
		}


		// No idle source from index 1 upward, so the pool grows by one; sources are never removed.
		AddAudioSource();

		return AudioSources.Last();
	}
}
