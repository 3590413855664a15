/*
 * Scene singleton that plays one button sound. Awake makes sure the object has an AudioSource,
 * keeps it from playing on start, and loads the button clip from Factory. OnClick plays that clip.
 */
using LevelObjects;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    private static SoundManager s_manager;

    private AudioSource m_audio;

    public static SoundManager Instance
    {
        get
        {
            if( s_manager == null )
            {
                // Searches the scene when Awake has not run yet, and logs an error and returns
                // null if none exists.
                s_manager = FindObjectOfType( typeof( SoundManager ) )as SoundManager;
                if ( s_manager == null )
                {
                    Debug.LogError( "There needs to be one active SoundManager script on a GameObject in your scene." );
                }
            }
            return s_manager;
        }
    }

    private void Awake()
    {
        SingletonUtils.SetupSingleton( ref s_manager, this );

        m_audio = gameObject.GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
        m_audio.playOnAwake = false;
        // Factory.Instance must already be available when this Awake runs.
        m_audio.clip = Factory.Instance.m_audioButton;
    }
    
    public void OnClick()
    {
        // m_audio is set only in Awake, so a click before Awake does nothing.
        if( m_audio != null )
        {
            m_audio.Play();
        }
    }
}
