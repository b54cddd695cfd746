/*
 * Plays sounds through a pool of ten AudioSources added in Start, plus the first two AudioSources
 * already on the object: one for plain one-shots and one for rising-pitch one-shots. m_AudioPaused
 * runs parallel to the pool, so paused sources are kept out of reuse and found again by the resume
 * methods.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioManager : MonoBehaviour
{
	float lastPitchTime;
	const float TIME_BEFORE_PITCH_RESET = 0.8f;

    const int MAX_AUDIO_SOURCES = 10;
	
	/// <summary>
	/// Set in Awake, so it is ready before any Start runs.
	/// </summary>
	public static AudioManager Manager;

	//sound objects
	private AudioSource m_AudioSource;
	
	AudioSource m_PitchAudioSource;
	
	AudioSource[] m_AudioSourcePool;
	
	private bool[] m_AudioPaused;

    public int pitchCount = 1;
	
	public const string MUSIC_MUTED = "MusicMuted";
	public const string SOUND_MUTED = "SoundMuted";

	public const int InitialPitch = 1;

	void Awake()
	{
		Manager = this;
	}	
	
	void Start()
	{
		//Adding audioObject to AudioManager
		m_AudioSource = GetComponents<AudioSource>()[0];
		// The object needs at least two AudioSources before Start; the pool sources added below
		// come after them.
		m_PitchAudioSource = GetComponents<AudioSource>()[1];
		
		m_AudioSourcePool = new AudioSource[MAX_AUDIO_SOURCES];
		
		m_AudioPaused = new bool[MAX_AUDIO_SOURCES];
		
		for(int i = 0; i < MAX_AUDIO_SOURCES; i++)
		{
			m_AudioSourcePool[i] = gameObject.AddComponent<AudioSource>();
			m_AudioSourcePool[i].volume = 1f;
			m_AudioPaused[i] = false;
		}
	}
	
	//play music and loop
	public void PlaySoundLooping(AudioClip clip, float volume = 1f)
	{
		if( clip != null)
		{
			//restart the clip if it's already in the pool, otherwise play it on a free source
			bool alreadyPlaying = false;
			
			for(int i = 0; i < m_AudioSourcePool.Length; i++)
			{
				// A source that already holds this clip is reused and restarted, even if it was
				// stopped or paused. Setting i past the end ends the loop.
				if(m_AudioSourcePool[i].clip == clip)
				{
					alreadyPlaying = true;
					
					m_AudioSourcePool[i].volume = volume;					
					m_AudioSourcePool[i].loop = true;
					m_AudioSourcePool[i].Play();
					
					m_AudioPaused[i] = false;
					
					i = m_AudioSourcePool.Length;
				}
			}
			
			if( !alreadyPlaying)
			{
				for(int i = 0; i < m_AudioSourcePool.Length; i++)
				{
					// Otherwise the first idle, unpaused source takes the clip. If all ten are
					// busy or paused, the clip is not played.
					if((m_AudioSourcePool[i].clip == null || !m_AudioSourcePool[i].isPlaying)) 
					{
						if(!m_AudioPaused[i])
						{
							m_AudioSourcePool[i].volume = volume;
							m_AudioSourcePool[i].clip = clip;
							m_AudioSourcePool[i].loop = true;
							m_AudioSourcePool[i].Play();

                            m_AudioPaused[i] = false;

							i = m_AudioSourcePool.Length;
						}
					}
				}
			}
			
			// This resets the pitch of the one-shot source, not the pool.
			m_AudioSource.pitch = InitialPitch;
		}
		else
		{
			Debug.Log("AudioManager: PlaySound() - * AudioClip == null *");
		}
	}
	
	//play sound / don't loop the sound
	public void PlaySound(AudioClip clip)
	{
		//Check to see if clip is null, there was an instance null
		//reference was thrown by something but couldn't ID what had the issue
		if(clip != null)
		{
			//go through audio pool and play first available
			for(int i = 0; i < m_AudioSourcePool.Length; i++)
			{
				// Same free-source search as for looping sounds, but loop is not changed here.
				if((m_AudioSourcePool[i].clip == null || !m_AudioSourcePool[i].isPlaying))
                {
					if(!m_AudioPaused[i])
					{
						m_AudioSourcePool[i].clip = clip;
						m_AudioSourcePool[i].Play();
                            m_AudioPaused[i] = false;
						i = m_AudioSourcePool.Length;
					}
                }
			}
				
			m_AudioSource.pitch = InitialPitch;
		}
	}
	
	public void PauseSound(AudioClip clip)
	{
		if(clip != null)
		{
			for(int i = 0; i < m_AudioSourcePool.Length; i++)
			{
				if(m_AudioSourcePool[i].clip != null && m_AudioSourcePool[i].clip == clip && m_AudioSourcePool[i].isPlaying)
                {
					m_AudioSourcePool[i].Pause();
					// Marking the source paused keeps its slot for ResumeSound or ResumeAll.
					m_AudioPaused[i] = true;
				}
			}
		}
		else
		{
			Debug.Log("AudioManager: PlaySound() - * AudioClip == null *");
		}
	}
	
	public void PauseAll()
	{
		for(int i = 0; i < m_AudioSourcePool.Length; i++)
		{
			if(m_AudioSourcePool[i].isPlaying)
			{
				m_AudioSourcePool[i].Pause();
				m_AudioPaused[i] = true;
			}
		}
	}
	
	public void ResumeAll()
	{
		for(int i = 0; i < m_AudioSourcePool.Length; i++)
		{
			if(m_AudioPaused[i])
			{
				m_AudioSourcePool[i].Play();
				m_AudioPaused[i] = false;
			}
		}		
	}
	
	public void ResumeSound(AudioClip clip)
	{
		for(int i = 0; i < m_AudioSourcePool.Length; i++)
		{
			if((m_AudioSourcePool[i].clip == clip) && m_AudioPaused[i])
			{
				m_AudioSourcePool[i].Play();
				m_AudioPaused[i] = false;
			}
		}
	}
	
	public void StopSound(AudioClip clip)
	{
		if(clip != null)
		{
			for(int i = 0; i < m_AudioSourcePool.Length; i++)
            {
				if(m_AudioSourcePool[i].clip != null && m_AudioSourcePool[i].clip == clip)
				{
					// Clearing loop and the paused mark lets the play methods pick the source up
					// again.
					m_AudioSourcePool[i].Stop();
					m_AudioSourcePool[i].loop = false;
					m_AudioPaused[i] = false;
				}
			}
		}			
	}
	
	public void StopAll()
	{
		for(int i = 0; i < m_AudioSourcePool.Length; i++)
        {
			m_AudioSourcePool[i].Pause();
            m_AudioSourcePool[i].Stop();
			m_AudioSourcePool[i].loop = false;
			m_AudioPaused[i] = false;
		}

		GameAudioController.Instance.ResetSounds();
	}

	//play sound one shot / not a looping sound
	public void PlaySoundOneShot(AudioClip clip)
	{
		if(clip != null)
		{
			m_AudioSource.pitch = InitialPitch;
			m_AudioSource.PlayOneShot(clip, 1f);
		}
		else
		{
			Debug.Log("AudioManager: PlaySound() - * AudioClip == null *");
		}
	}

    public float GetSoundTone(int i)
    {

        // This equals 2^((i − 1) / 12): i = 1 gives 1 and i = 13 gives 2, so each step raises the
        // pitch by one semitone.
        return Mathf.Pow(2, (i - 49) / 12f)
                   * 440 / 27.5f;
    }
	
	//play sound one shot / not a looping sound
	public void PlaySoundWithIncreasingPitch(AudioClip clip)
	{
		if(clip != null)
		{
			//reset every time player takes too long
			if( (Time.time - lastPitchTime) > TIME_BEFORE_PITCH_RESET )
			{
				m_PitchAudioSource.pitch = InitialPitch;
				pitchCount = InitialPitch;
			}
			else
			{
				if( pitchCount < 15 ){
					pitchCount++;
                }
                m_PitchAudioSource.pitch = GetSoundTone(pitchCount);
			}
			
			m_PitchAudioSource.PlayOneShot(clip, 1f);
			
			// This records the time of every call, not of the last reset, so a steady stream keeps
			// climbing.
			lastPitchTime = Time.time;
		}
	}
}
