/*
 * Plays music, ambience and effects through three AudioSources on one object that Sources builds
 * on first need and keeps across scene loads. Every volume setter and play method calls Sources
 * first, so callers need no setup step. Volumes are read from the config once, when the class is
 * first touched; a setter stores the new value and also pushes it to the live source. Delayed
 * effects run as coroutines on the private Host component, because a static class cannot start a
 * coroutine itself.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Music, ambience and effects at the volumes from the config. Its sources live on one object,
/// made on first use and kept across levels.
/// </summary>
public static class SoundMaster
{
	class Host : MonoBehaviour { }

	static Host host;
	static AudioSource music, ambience, effects;
	/// <summary>
	/// A missing or non-numeric config value makes float.Parse throw in the type initializer, and
	/// every later use of the class then fails as well.
	/// </summary>
	static float musicVolume = float.Parse(ClientSQL.GetConfigParam("musicVolume"));
	static float ambienceVolume = float.Parse(ClientSQL.GetConfigParam("ambienceVolume"));
	static float effectsVolume = float.Parse(ClientSQL.GetConfigParam("sfxVolume"));

	public static float MusicVolume
	{
		get { return musicVolume; }
		set { musicVolume = value; Sources(); music.volume = value; }
	}

	public static float AmbienceVolume
	{
		get { return ambienceVolume; }
		set { ambienceVolume = value; Sources(); ambience.volume = value; }
	}

	public static float EffectsVolume
	{
		get { return effectsVolume; }
		set { effectsVolume = value; Sources(); effects.volume = value; }
	}

	static void Sources()
	{
		if (host) return;
		GameObject go = new GameObject("SoundMaster");
		Object.DontDestroyOnLoad(go);
		host = go.AddComponent<Host>();
		music = go.AddComponent<AudioSource>();
		// Music and ambience loop on their own sources; effects only fire one-shots, so their
		// source never loops.
		music.loop = true;
		music.volume = musicVolume;
		ambience = go.AddComponent<AudioSource>();
		ambience.loop = true;
		ambience.volume = ambienceVolume;
		effects = go.AddComponent<AudioSource>();
		effects.volume = effectsVolume;
	}

	public static void PlayMusic(AudioClip clip)
	{
		Sources();
		music.clip = clip;
		music.Play();
	}

	public static void PlayAmbience(AudioClip clip)
	{
		Sources();
		ambience.clip = clip;
		ambience.Play();
	}

	public static void PlayUISound(AudioClip clip)
	{
		Sources();
		effects.PlayOneShot(clip);
	}

	public static void PlayEffectAfter(float delay, AudioClip clip, Vector3 position)
	{
		Sources();
		host.StartCoroutine(PlayAfter(delay, clip, position));
	}

	static IEnumerator PlayAfter(float delay, AudioClip clip, Vector3 position)
	{
		if (delay > 0f) yield return new WaitForSeconds(delay);
		// Takes the stored effects volume rather than the effects source, and plays at the given
		// world position instead of through the shared source.
		AudioSource.PlayClipAtPoint(clip, position, effectsVolume);
	}
}
