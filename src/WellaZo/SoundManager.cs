using UnityEngine;

namespace WellaZo
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Single instance kept across scene loads.
        /// </summary>
        public static SoundManager Instance { get; private set; }

        const string MUTE_KEY = "WELLAZO_MUTED";
        const string MUSIC_OFF_KEY = "WELLAZO_MUSIC_OFF";

        [Header("Music")]
        public AudioClip background;

        [Header("Sounds")]
        public AudioClip gameOver;
        public AudioClip pickup;
        public AudioClip kill;
        public AudioClip launchObject;
        public AudioClip ultimate;
        public AudioClip smash;
        public AudioClip button;

        private AudioSource musicSource;
        private AudioSource soundSource;
        // Set by PlayMusic and cleared by StopMusic, so turning music back on resumes only music
        // that was asked for.
        private bool isMusicWanted;

        private void Awake()
        {
            if (Instance)
                DestroyImmediate(gameObject);
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                musicSource = gameObject.AddComponent<AudioSource>();
                soundSource = gameObject.AddComponent<AudioSource>();
            }
        }

        /// <summary>
        /// Plays clip over any sound already playing. Nothing plays while muted or for a missing
        /// clip. Every caller passes true for isSpecialSound, so it changes nothing.
        /// </summary>
        public void PlaySound(AudioClip clip, bool isSpecialSound = true, float volume = 1f)
        {
            if (clip == null || IsMuted())
                return;
            soundSource.PlayOneShot(clip, volume);
        }

        /// <summary>
        /// With music off the clip is kept and starts when music is turned back on.
        /// </summary>
        public void PlayMusic(AudioClip clip, bool loop)
        {
            musicSource.clip = clip;
            musicSource.loop = loop;
            isMusicWanted = true;
            if (!IsMusicOff())
                musicSource.Play();
        }

        public void StopMusic()
        {
            isMusicWanted = false;
            musicSource.Stop();
        }

        /// <summary>
        /// Mutes or unmutes the sounds; the music has its own switch.
        /// </summary>
        public void ToggleMute()
        {
            PlayerPrefs.SetInt(MUTE_KEY, IsMuted() ? 0 : 1);
            PlayerPrefs.Save();
            if (IsMuted())
                soundSource.Stop();
        }

        public void ToggleMusic()
        {
            PlayerPrefs.SetInt(MUSIC_OFF_KEY, IsMusicOff() ? 0 : 1);
            PlayerPrefs.Save();
            if (IsMusicOff())
                musicSource.Stop();
            else if (isMusicWanted && musicSource.clip != null)
                musicSource.Play();
        }

        public bool IsMuted()
        {
            return PlayerPrefs.GetInt(MUTE_KEY, 0) == 1;
        }

        public bool IsMusicOff()
        {
            return PlayerPrefs.GetInt(MUSIC_OFF_KEY, 0) == 1;
        }
    }
}
