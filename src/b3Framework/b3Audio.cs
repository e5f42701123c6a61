/*
 * Static audio helper on a singleton. It loads clips from Resources/Sounds/SFX or
 * Resources/Sounds/Music and caches them by name in one dictionary that music and effects share.
 * Music plays on a single AudioSource on the singleton object. Effects at full volume go through
 * tk2dUIAudioManager, and other volumes use one reused source per volume value. Looping effects
 * get their own GameObject, tracked by name. The stored music and effect volumes set by the Update
 * methods decide new source volumes and fade targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using b3Framework;

namespace b3Framework
{
	public class b3Audio : b3Singleton<b3Audio>
	{
		#region Variables
		static AudioSource music;
		static AudioClip musicClip;
		/// <summary>
		/// At most one loop per name, each on its own GameObject, destroyed when stopped.
		/// </summary>
		static Dictionary<string, AudioSource> loopedSFX = new Dictionary<string, AudioSource>();
		/// <summary>
		/// Shared by effects and music, so a name cached by either path is reused by both; a failed
		/// load is cached as null and not retried.
		/// </summary>
		static Dictionary<string, AudioClip> cachedClips = new Dictionary<string, AudioClip>();
		/// <summary>
		/// One reused source per distinct volume fraction, for example one for 0.5 and one for
		/// 0.25.
		/// </summary>
		static Dictionary<float, AudioSource> volumeSource = new Dictionary<float, AudioSource>();
		/// <summary>
		/// Both volumes are 0 until UpdateSFXVolume or UpdateMusicVolume sets them.
		/// </summary>
		static float audioManagerVolume;
		static float musicVol;
		#endregion

		#region Music
		/// <summary>
		/// Reuses an AudioSource already on the object; only a newly added source gets musicVol and
		/// has playOnAwake turned off.
		/// </summary>
		static void FindMusic()
		{
			music = instance.gameObject.GetComponent<AudioSource>();
			if(music == null)
			{
				music = instance.gameObject.AddComponent<AudioSource>();
				music.volume = musicVol;
				music.playOnAwake = false;
			}
		}

		/// <summary>
		/// The first load of a name wins; later calls for that name do nothing.
		/// </summary>
		public static void PreloadSFX(string audioName)
		{
			if(!cachedClips.ContainsKey(audioName))
			{
				cachedClips.Add (audioName, Resources.Load<AudioClip>("Sounds/SFX/" + audioName));
			}
		}
		
		public static void PreloadSFX(params string[] args)
		{
			foreach(string s in args)
			{
				PreloadSFX(s);
			}
		}

		/// <summary>
		/// Removes only the cache entry; a later play loads the clip again.
		/// </summary>
		public static void UnloadSFX(string audioName)
		{
			if(cachedClips.ContainsKey(audioName))
			{
				cachedClips.Remove(audioName);
			}
		}
		
		public static void UnloadSFX(params string[] args)
		{
			foreach(string s in args)
			{
				UnloadSFX(s);
			}
		}

		public static void PreloadMusic(string audioName)
		{
			if(!cachedClips.ContainsKey(audioName))
			{
				cachedClips.Add(audioName, Resources.Load<AudioClip>("Sounds/Music/" + audioName));
			}
		}
		
		public static void PreloadMusic(params string[] args)
		{
			foreach(string s in args)
			{
				PreloadMusic(s);
			}
		}
		#endregion

		#region SFX
		public static void PlaySFX(string audioName, float percentageVolume = 1.0f, bool loop = false)
		{
			if(!cachedClips.ContainsKey(audioName))
			{
				cachedClips.Add(audioName, Resources.Load<AudioClip>("Sounds/SFX/" + audioName));
			}
			if(cachedClips[audioName] != null)
			{
				if(loop)
				{
						// A loop already playing under this name is stopped, so this one restarts it.
						StopLoopedSFX(audioName);
						AudioSource s = new GameObject().AddComponent<AudioSource>();
						s.name = audioName;
						s.loop = loop;
						// Example: 0.5 with an effect volume of 0.8 gives 0.4; a later
						// UpdateSFXVolume sets every loop to the plain effect volume, dropping
						// this fraction.
						s.volume = (percentageVolume * audioManagerVolume);
						loopedSFX.Add(audioName, s);
						
						s.clip = cachedClips[audioName];
						s.Play();
				}
				else
				{
					// Exactly 1.0 goes through tk2dUIAudioManager, whose own source volume
					// applies; any other fraction uses its own source.
					if(percentageVolume != 1)
					{
						// A source destroyed with an earlier scene is made again.
						if(!volumeSource.ContainsKey(percentageVolume) || volumeSource[percentageVolume] == null)
							volumeSource[percentageVolume] = new GameObject().AddComponent<AudioSource>();
						
						volumeSource[percentageVolume].playOnAwake = false;
						volumeSource[percentageVolume].clip = cachedClips[audioName];
						volumeSource[percentageVolume].volume = (percentageVolume * audioManagerVolume);
						volumeSource[percentageVolume].PlayOneShot(cachedClips[audioName]);
						
					}
					else
					{
						tk2dUIAudioManager.Instance.Play(cachedClips[audioName]);
					}
				}
			}
			else
			{
				b3Log.LogWarning(audioName + " was not found in Resources/Sounds/SFX/");
			}
		}
		#endregion

		#region BGM
		/// <summary>
		/// Loads and caches the clip if needed, then plays it; calling again with the same name
		/// restarts it from the start.
		/// </summary>
		public static void PlayMusic(string musicName, bool loop = true, float speed = 1)
		{
			if(music == null) FindMusic();
			if(cachedClips.ContainsKey(musicName)) 
			{
				musicClip = cachedClips[musicName];
			}
			else
			{
				musicClip = Resources.Load<AudioClip>("Sounds/Music/" + musicName);
				cachedClips.Add(musicName, musicClip);
			}
			// The current track is stopped before a different clip, including a null one, is
			// assigned.
			if(music.clip != musicClip) StopMusic();
			if(musicClip != null) 
			{
				LoopMusic(loop);
				music.clip = musicClip;
				music.pitch = speed;
				music.Play();
			}
		}

		/// <summary>
		/// musicVol is read back from the source, so fades aim at the value the source actually
		/// holds.
		/// </summary>
		public static void UpdateMusicVolume(float musicVolume)
		{
			if(music == null) FindMusic();
			music.volume =  musicVolume;
			musicVol = music.volume;
		}
		
		public static void UpdateSFXVolume(float sfxVolume)
		{
			// The effect volume lives on the tk2dUIAudioManager source and is copied to each
			// looping effect.
			tk2dUIAudioManager.Instance.GetComponent<AudioSource>().volume = sfxVolume;
			audioManagerVolume = tk2dUIAudioManager.Instance.GetComponent<AudioSource>().volume;
			foreach(string s in loopedSFX.Keys)
			{
				loopedSFX[s].volume = audioManagerVolume;
			}
		}
		
		public static void StopMusic()
		{
			if(music != null) music.Stop();
		}
		
		public static void LoopMusic(bool loop)
		{
			if(music != null) music.loop = loop;
		}
		#endregion
		
		#region Loop only SFX
		public static void StopLoopedSFX(string audioName)
		{
			if(loopedSFX.ContainsKey(audioName))
			{
				// Stops the loop, destroys its GameObject and frees the name for a new loop.
				loopedSFX[audioName].Stop();
				Destroy(loopedSFX[audioName].gameObject);
				loopedSFX.Remove(audioName);
			}
		}
		#endregion

		#region Fading
		//FADE IN..........
		public static void FadeIn(string musicName, float time, bool loop = true, float speed = 1)
		{
			instance.StartCoroutine(FadeInMusic(musicName, time, loop, speed));
		}

		/// <summary>
		/// Raises volume from 0 to musicVol over time seconds; with musicVol 0.8 and time 2 it
		/// rises 0.4 per second, and the last step may pass musicVol slightly.
		/// </summary>
		static IEnumerator FadeInMusic(string musicName, float time, bool loop = true, float speed = 1)
		{
			float t = 0;
			// Only a cached clip switches the track.
			if(music == null) FindMusic();
			music.volume = 0;
			if(cachedClips.ContainsKey(musicName) && music.clip != cachedClips[musicName]) PlayMusic(musicName, loop, speed); 
			while(t < musicVol)
			{
				t += Time.deltaTime * musicVol / time;
				music.volume = t;
				yield return new WaitForEndOfFrame();
			}
		}
		
		//FADE OUT..........
		public static void FadeOut(string musicName, float time, bool loop = true, float speed = 1)
		{
			instance.StartCoroutine(FadeOutMusic(musicName, time, loop, speed));
		}

		/// <summary>
		/// Lowers volume from musicVol to 0 over time seconds; the music keeps playing silently and
		/// musicVol is left unchanged.
		/// </summary>
		static IEnumerator FadeOutMusic(string musicName, float time, bool loop = true, float speed = 1)
		{
			float t = musicVol;
			if(music == null) FindMusic();
			music.volume = musicVol;
			if(cachedClips.ContainsKey(musicName) && music.clip != cachedClips[musicName]) PlayMusic(musicName, loop, speed);
			while(t > 0)
			{
				t -= Time.deltaTime * musicVol / time;
				music.volume = t;
				yield return new WaitForEndOfFrame();
			}
		}
		#endregion

		#region Other Calls
		public static void StopAll()
		{
			StopMusic();
			Destroy(tk2dUIAudioManager.Instance.gameObject);
			// The keys are copied first because removing entries while looping over Keys would
			// throw.
			List<string> loopKeys = new List<string>(loopedSFX.Keys);
			foreach(string s in loopKeys)
			{
				loopedSFX[s].Stop();
				Destroy (loopedSFX[s].gameObject);
				loopedSFX.Remove(s);
			}
		}
		#endregion

		#region
		/// <summary>
		/// Returns the name of the last clip PlayMusic chose, even if it is stopped or faded out.
		/// </summary>
		public static string CurrentMusicName()
		{
			return musicClip.name;
		}
		#endregion
	}
}
