using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Sound of the match-3 scene: one-shot effects by name (Shot) and the background music track
    /// (PlayMusic), each switchable on and off. A sound asked for twice in one frame plays once.
    /// </summary>
    public class AudioAssistant : MonoBehaviour
    {
        public static AudioAssistant main;

        /// <summary>
        /// Names of sounds that callers pass through a constant.
        /// </summary>
        public static class Sound
        {
            public const string Balloon_Move = "Balloon_Move";
            public const string Filling_Jar = "Filling_Jar";
        }

        [Serializable]
        public class Clip
        {
            public string name;
            public AudioClip clip;
        }

        public AudioSource music;
        public AudioSource sfx;
        public List<Clip> tracks = new List<Clip>();
        public List<Clip> sounds = new List<Clip>();
        public float musicVolume = 0.6f;

        private static bool _soundOn = true;
        private static bool _musicOn = true;

        private readonly List<string> _playedThisFrame = new List<string>();
        private int _playedFrame = -1;
        private string _currentTrack;
        private Coroutine _musicFade;

        private void Awake()
        {
            main = this;
            if (music == null)
                music = gameObject.AddComponent<AudioSource>();
            if (sfx == null)
                sfx = gameObject.AddComponent<AudioSource>();
            music.loop = true;
            music.volume = musicVolume;
            music.mute = !_musicOn;
            sfx.mute = !_soundOn;
        }

        private void OnDestroy()
        {
            if (main == this)
                main = null;
        }

        public static void Shot(string clip)
        {
            Shot(clip, 0f);
        }

        /// <summary>
        /// Plays the sound named clip once, after delay seconds.
        /// </summary>
        public static void Shot(string clip, float delay)
        {
            if (!main || !_soundOn || string.IsNullOrEmpty(clip))
                return;

            if (delay > 0f)
                main.StartCoroutine(main.ShotRoutine(clip, delay));
            else
                main.PlayShot(clip);
        }

        private IEnumerator ShotRoutine(string clip, float delay)
        {
            yield return new WaitForSeconds(delay);
            PlayShot(clip);
        }

        private void PlayShot(string clip)
        {
            if (_playedFrame != Time.frameCount)
            {
                _playedFrame = Time.frameCount;
                _playedThisFrame.Clear();
            }

            if (_playedThisFrame.Contains(clip))
                return;
            _playedThisFrame.Add(clip);

            AudioClip audioClip = Find(sounds, clip);
            if (audioClip != null)
                sfx.PlayOneShot(audioClip);
        }

        /// <summary>
        /// Plays a sound over the music: the music is turned by volumeDb decibels over fade
        /// seconds, stays there for hold seconds while the sound plays, then comes back over fade
        /// seconds.
        /// </summary>
        public static void ShotWithFadeMusic(string clip, float fade, float hold, float volumeDb)
        {
            if (!main)
                return;

            Shot(clip);
            if (main._musicFade != null)
                main.StopCoroutine(main._musicFade);
            main._musicFade = main.StartCoroutine(main.FadeMusicRoutine(fade, hold, volumeDb));
        }

        private IEnumerator FadeMusicRoutine(float fade, float hold, float volumeDb)
        {
            yield return FadeVolume(musicVolume * Mathf.Pow(10f, volumeDb / 20f), fade);
            yield return new WaitForSeconds(hold);
            yield return FadeVolume(musicVolume, fade);
            _musicFade = null;
        }

        private IEnumerator FadeVolume(float target, float duration)
        {
            float start = music.volume;
            float time = 0f;
            while (time < duration)
            {
                music.volume = Mathf.Lerp(start, target, time / duration);
                time += Time.deltaTime;
                yield return null;
            }
            music.volume = target;
        }

        /// <summary>
        /// Switches the music to the track named trackName; the same track keeps playing.
        /// </summary>
        public void PlayMusic(string trackName)
        {
            if (_currentTrack == trackName && music.isPlaying)
                return;

            AudioClip track = Find(tracks, trackName);
            _currentTrack = trackName;
            music.Stop();
            if (track == null)
                return;

            music.clip = track;
            music.volume = musicVolume;
            music.Play();
        }

        public static void SwitchSound(bool on)
        {
            _soundOn = on;
            if (main)
                main.sfx.mute = !on;
        }

        public static void SwitchMusic(bool on)
        {
            _musicOn = on;
            if (main)
                main.music.mute = !on;
        }

        private static AudioClip Find(List<Clip> list, string name)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].name == name)
                    return list[i].clip;
            }
            return null;
        }
    }
}
