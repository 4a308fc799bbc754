// Stand-in for Unity's AudioSource and AudioClip (engine not rebuilt): silent clips; a source plays for the clip's length in game time.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Silent clips and a source that only keeps time: CreateSilent sizes a clip from a given
    /// length or from the headers of Ogg Vorbis or WAV bytes. AudioSource moves its position
    /// forward in Update by Time.deltaTime times the absolute pitch, so isPlaying turns false once
    /// the clip's length has passed, unless it loops. A one-shot keeps isPlaying true for its
    /// clip's length without touching the main clip. No sound is ever produced, unlike Unity.
    /// </summary>
    public sealed class AudioClip : Object
    {
        // Length given to audio data whose duration cannot be read (an empty placeholder file).
        public const float DefaultLength = 1f;

        float m_length;
        int m_frequency = 44100;
        int m_channels = 2;

        AudioClip()
        {
        }

        public float length
        {
            get { return m_length; }
        }

        public int frequency
        {
            get { return m_frequency; }
        }

        public int channels
        {
            get { return m_channels; }
        }

        public int samples
        {
            // Worked out from length times frequency, as no sample data exists here; Unity reports
            // the clip's real sample count.
            get { return (int)(m_length * m_frequency); }
        }

        // The data of a silent clip is always there.
        public AudioDataLoadState loadState
        {
            get { return AudioDataLoadState.Loaded; }
        }

        public static AudioClip CreateSilent(string name, float length)
        {
            AudioClip clip = new AudioClip();
            clip.name = name ?? "";
            clip.m_length = length < 0f ? 0f : length;
            return clip;
        }

        // A silent clip as long as the given Ogg Vorbis or WAV data, or DefaultLength when the
        // duration cannot be read from it.
        public static AudioClip CreateSilent(string name, byte[] data)
        {
            int frequency;
            int channels;
            float length = LengthOf(data, out frequency, out channels);
            AudioClip clip = CreateSilent(name, length > 0f ? length : DefaultLength);
            if (frequency > 0)
            {
                clip.m_frequency = frequency;
            }
            if (channels > 0)
            {
                clip.m_channels = channels;
            }
            return clip;
        }

        static float LengthOf(byte[] data, out int frequency, out int channels)
        {
            frequency = 0;
            channels = 0;
            if (data == null || data.Length < 44)
            {
                return 0f;
            }
            if (Tag(data, 0, "OggS"))
            {
                return OggLength(data, out frequency, out channels);
            }
            if (Tag(data, 0, "RIFF") && Tag(data, 8, "WAVE"))
            {
                return WavLength(data, out frequency, out channels);
            }
            return 0f;
        }

        static float OggLength(byte[] data, out int frequency, out int channels)
        {
            frequency = 0;
            channels = 0;
            // First page: 27-byte header, the segment table, then the Vorbis identification
            // packet: 0x01 "vorbis", version (4 bytes), channels (1), sample rate (4).
            int packet = 27 + data[26];
            if (packet + 16 > data.Length || data[packet] != 1 || !Tag(data, packet + 1, "vorbis"))
            {
                return 0f;
            }
            channels = data[packet + 11];
            frequency = BitConverter.ToInt32(data, packet + 12);
            if (frequency <= 0)
            {
                return 0f;
            }
            // The last page's granule position is the total number of samples.
            for (int i = data.Length - 27; i >= 0; i--)
            {
                if (Tag(data, i, "OggS"))
                {
                    long granule = BitConverter.ToInt64(data, i + 6);
                    return granule > 0 ? (float)((double)granule / frequency) : 0f;
                }
            }
            return 0f;
        }

        static float WavLength(byte[] data, out int frequency, out int channels)
        {
            frequency = 0;
            channels = 0;
            int byteRate = 0;
            int pos = 12;
            while (pos + 8 <= data.Length)
            {
                int size = BitConverter.ToInt32(data, pos + 4);
                if (Tag(data, pos, "fmt ") && pos + 20 <= data.Length)
                {
                    channels = BitConverter.ToInt16(data, pos + 10);
                    frequency = BitConverter.ToInt32(data, pos + 12);
                    byteRate = BitConverter.ToInt32(data, pos + 16);
                }
                else if (Tag(data, pos, "data"))
                {
                    return byteRate > 0 ? (float)size / byteRate : 0f;
                }
                if (size < 0)
                {
                    break;
                }
                pos += 8 + size + (size & 1);
            }
            return 0f;
        }

        static bool Tag(byte[] data, int at, string tag)
        {
            if (at < 0 || at + tag.Length > data.Length)
            {
                return false;
            }
            for (int i = 0; i < tag.Length; i++)
            {
                if (data[at + i] != tag[i])
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;

        AudioClip m_playingClip;
        bool m_playing;
        bool m_paused;
        float m_time;
        float m_oneShotLeft;

        // Playback position in seconds of the current clip.
        public float time
        {
            get { return m_time; }
            set { m_time = value < 0f ? 0f : value; }
        }

        // True from Play until the clip's length has passed in game time (forever when looping),
        // and while a one-shot sound lasts. Changing the clip ends the playback.
        public bool isPlaying
        {
            get
            {
                if (m_paused)
                {
                    return false;
                }
                bool main = m_playing && clip != null && ReferenceEquals(clip, m_playingClip);
                return main || m_oneShotLeft > 0f;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_playingClip = clip;
            m_playing = clip != null;
            m_paused = false;
            m_time = 0f;
        }

        public void Stop()
        {
            m_playing = false;
            m_paused = false;
            m_playingClip = null;
            m_time = 0f;
            m_oneShotLeft = 0f;
        }

        public void Pause()
        {
            if (m_playing || m_oneShotLeft > 0f)
            {
                m_paused = true;
            }
        }

        public void UnPause()
        {
            m_paused = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            PlayOneShot(oneShot, 1f);
        }

        /// <summary>
        /// volumeScale is ignored in this stub, unlike Unity, where it scales the one-shot's
        /// volume.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            if (oneShot == null || !isActiveAndEnabled)
            {
                return;
            }
            m_oneShotLeft = Math.Max(m_oneShotLeft, oneShot.length);
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null)
            {
                Play();
            }
        }

        void OnDisable()
        {
            Stop();
        }

        void Update()
        {
            if (m_paused)
            {
                return;
            }
            float dt = Time.deltaTime * Math.Abs(pitch);
            if (m_oneShotLeft > 0f)
            {
                m_oneShotLeft -= dt;
            }
            if (!m_playing)
            {
                return;
            }
            if (clip == null || !ReferenceEquals(clip, m_playingClip))
            {
                m_playing = false;
                m_time = 0f;
                return;
            }
            m_time += dt;
            if (m_time < clip.length)
            {
                return;
            }
            if (loop && clip.length > 0f)
            {
                m_time = m_time % clip.length;
            }
            else
            {
                m_playing = false;
                m_time = 0f;
            }
        }
    }
}
