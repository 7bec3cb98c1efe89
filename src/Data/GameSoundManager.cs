/*
 * Plays music, sound effects and voices, each on its own AudioSource in a new child GameObject,
 * and tracks every sound in _listSound. A source's volume is the caller's volume times the option
 * volume for its type, and the Change*Volume methods reapply this. PlayMusic stops the held music
 * before starting new looping music, and a new voice can stop the previous one. Update drops
 * entries whose source is gone and destroys non-looping sounds once their end time has passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameSoundManager : SingleTon<GameSoundManager>
{
    public enum GameMusic
    {
        bgm_lobby,
    }

    private enum SOUND_TYPE
    {
        MUSIC,
        SFX,
        VOICE,
    }

    private class Sound
    {
        public AudioSource source;
        public SOUND_TYPE type;
        /// <summary>
        /// The caller's volume before the option factor is applied, kept so that option changes can
        /// rescale it.
        /// </summary>
        public float volume;
        /// <summary>
        /// Unscaled time at which playback ends: start time plus delay plus clip length, for
        /// example 10 + 0.5 + 3 = 13.5; Time.timeScale does not affect it.
        /// </summary>
        public float endTime;
    }

    private List<Sound> _listSound = new List<Sound>();
    private Sound _music;
    private Sound _voice;
    private Sound _connectVoice;
    private bool _soundSFXPause;

    /// <summary>
    /// 효과음 일시 정지 (로딩 중)
    /// </summary>
    public bool SoundSFXPause
    {
        get { return _soundSFXPause; }
        set
        {
            _soundSFXPause = value;
            // Applies to SFX already in the list; SFX started later are paused in PlaySFX unless
            // ignorePause is set.
            foreach (Sound s in _listSound)
            {
                if (s.type != SOUND_TYPE.SFX || s.source == null)
                    continue;
                if (value)
                    s.source.Pause();
                else
                    s.source.UnPause();
            }
        }
    }

    /// <summary>
    /// 접속 음성 재생 중
    /// </summary>
    public bool IsConnectVoice
    {
        // True until Stop or Update removes the last CONNECT voice from the list.
        get { return _connectVoice != null && _listSound.Contains(_connectVoice); }
    }

    private float OptionVolume(SOUND_TYPE type)
    {
        switch (type)
        {
            case SOUND_TYPE.MUSIC:
                return GameOption.BgmVolume;
            case SOUND_TYPE.VOICE:
                return GameOption.VoiceVolume;
            default:
                // Anything that is not music or voice uses the SFX volume.
                return GameOption.SfxVolume;
        }
    }

    private Sound Play(SOUND_TYPE type, AudioClip clip, float volume, float delay)
    {
        // clip.name is read here, so clip must not be null.
        GameObject go = new GameObject(clip.name);
        go.transform.parent = transform;

        Sound sound = new Sound();
        sound.source = go.AddComponent<AudioSource>();
        sound.source.clip = clip;
        sound.source.volume = volume * OptionVolume(type);
        sound.type = type;
        sound.volume = volume;
        sound.endTime = Time.unscaledTime + delay + clip.length;
        sound.source.PlayDelayed(delay);

        _listSound.Add(sound);
        return sound;
    }

    private void Stop(Sound sound)
    {
        // Null sounds and sounds already removed are ignored, so stopping the same sound twice
        // does nothing.
        if (sound == null || !_listSound.Remove(sound))
            return;
        if (sound.source != null)
        {
            sound.source.Stop();
            Destroy(sound.source.gameObject);
        }
    }

    private AudioClip LoadClip(string folder, string name)
    {
        // Loads from a Resources path built from folder and name, such as bgm/bgm_lobby; returns
        // null if the asset is missing or is not an AudioClip.
        return Resources.Load(folder + "/" + name, typeof(AudioClip)) as AudioClip;
    }

    #region Music
    public void PlayMusic(string name, float volume = 1f)
    {
        Stop(_music);
        _music = Play(SOUND_TYPE.MUSIC, LoadClip("bgm", name), volume, 0f);
        // Looping keeps the music out of Update's end-time removal.
        _music.source.loop = true;
    }

    /// <summary>
    /// 같은 배경음이 재생 중이면 그대로 둡니다.
    /// </summary>
    public void PlayMusicExist(GameMusic music, float volume = 1f)
    {
        // If the playing clip has the same name as the enum value, the music keeps playing and the
        // volume argument is ignored.
        if (_music != null && _listSound.Contains(_music) && _music.source.clip.name == music.ToString())
            return;

        PlayMusic(music.ToString(), volume);
    }
    #endregion

    #region SFX
    private AudioSource PlaySFX(AudioClip clip, float volume, float delay, bool ignorePause)
    {
        if (clip == null)
            return null;

        Sound sound = Play(SOUND_TYPE.SFX, clip, volume, delay);
        // The sound is paused at once while SFX pause is on, unless the caller opts out; its end
        // time is still counted from now.
        if (_soundSFXPause && !ignorePause)
            sound.source.Pause();
        return sound.source;
    }

    public AudioSource PlaySFXUI(AudioClip clip, float volume = 1f, float delay = 0f, bool ignorePause = false)
    {
        return PlaySFX(clip, volume, delay, ignorePause);
    }

    public AudioSource PlaySFXAniamtor(string name)
    {
        return PlaySFX(LoadClip("sfx", name), 1f, 0f, false);
    }

    public AudioSource PlaySFXAniamtor(AudioClip clip, float volume, float delay, bool ignorePause)
    {
        return PlaySFX(clip, volume, delay, ignorePause);
    }
    #endregion

    #region Voice
    private AudioSource PlayVoiceClip(AudioClip clip, float volume, float delay, bool stopBefore)
    {
        if (clip == null)
            return null;

        // Without stopBefore, the older voice keeps playing and only the newest one is held in
        // _voice.
        if (stopBefore)
            Stop(_voice);

        _voice = Play(SOUND_TYPE.VOICE, clip, volume, delay);
        return _voice.source;
    }

    /// <summary>
    /// 캐릭터 음성 (캐릭터 키_음성 타입)
    /// </summary>
    public AudioSource PlayVoice(string pcKey, GlobalDefines.VOICETYPE type, float volume = 1f, float delay = 0f, bool stopBefore = false)
    {
        AudioSource source = PlayVoiceClip(LoadClip("voice", pcKey + "_" + type), volume, delay, stopBefore);
        // Remembers the CONNECT voice so that IsConnectVoice can report on it.
        if (type == GlobalDefines.VOICETYPE.CONNECT)
            _connectVoice = _voice;
        return source;
    }

    public AudioSource PlayVoiceLobby(string pcKey, string voiceName, float volume = 1f, float delay = 0f, bool stopBefore = false)
    {
        return PlayVoiceClip(LoadClip("voice", pcKey + "_" + voiceName), volume, delay, stopBefore);
    }

    public AudioSource PlayVoiceSFX(AudioClip clip, float volume, float delay, bool stopBefore)
    {
        return PlayVoiceClip(clip, volume, delay, stopBefore);
    }
    #endregion

    #region Volume
    private void ChangeVolume(SOUND_TYPE type)
    {
        // Uses each sound's stored volume, so changes do not compound: 0.5 with an option of 0.8
        // gives 0.4.
        foreach (Sound s in _listSound)
        {
            if (s.type == type && s.source != null)
                s.source.volume = s.volume * OptionVolume(type);
        }
    }

    public void ChangeMusicVolume()
    {
        ChangeVolume(SOUND_TYPE.MUSIC);
    }

    public void ChangeEffectVolume()
    {
        ChangeVolume(SOUND_TYPE.SFX);
    }

    public void ChangeVoiceVolume()
    {
        ChangeVolume(SOUND_TYPE.VOICE);
    }
    #endregion

    /// <summary>
    /// 끝난 소리(반복 제외)를 지웁니다.
    /// </summary>
    private void Update()
    {
        // Walks the list backwards so that RemoveAt does not skip the next entry.
        for (int i = _listSound.Count - 1; i >= 0; --i)
        {
            Sound s = _listSound[i];
            // The source was destroyed elsewhere, so only the list entry is removed.
            if (s.source == null)
            {
                _listSound.RemoveAt(i);
            }
            else if (!s.source.loop && (s.source.isPlaying || !(_soundSFXPause && s.type == SOUND_TYPE.SFX)) && Time.unscaledTime >= s.endTime)
            {
                // Reached for a non-looping sound past endTime that is still playing, or that is
                // not an SFX held by the pause; a paused SFX therefore stays listed.
                _listSound.RemoveAt(i);
                Destroy(s.source.gameObject);
            }
        }
    }
}
