/*
 * A Button subclass that plays the shared button sound from its own AudioSource as soon as the
 * pointer goes down, before the normal Button press handling runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace UI
{
    [RequireComponent(typeof(AudioSource))]
    public class ButtonClick : Button
    {
        private AudioSource m_audio;

        protected override void Awake() {
            base.Awake();

            m_audio = gameObject.GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
            // Turning off playOnAwake means the clip sounds only on press. Awake reads the clip
            // from the Factory singleton, so that singleton must already exist by then.
            m_audio.playOnAwake = false;
            m_audio.clip = LevelObjects.Factory.Instance.m_audioButton;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {                                
            if(m_audio != null)
                m_audio.Play();

            base.OnPointerDown(eventData);
        }




    }
}
