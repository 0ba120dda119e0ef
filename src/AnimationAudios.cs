/*
 * Plays one clip from the array chosen by a float index and reports each change through onChanage;
 * -1 means silence, and StopAudio/ResumeAudio pause and restore playback.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
[RequireComponent(typeof(AudioSource))]
public class AnimationAudios : MonoBehaviour {

	public AudioClip[] clips;
	public float playIndex = -1;
	public Action<int> onChanage;

	private AudioSource m_audioSource;
	private int m_currIndex;
	private bool m_isStopped;
	private bool m_cacheIsPlay;
	private void Awake () {
		m_audioSource = GetComponent<AudioSource> ();
		m_audioSource.playOnAwake = false;

	}

	void Start(){
		m_currIndex = Mathf.RoundToInt (playIndex);
		if (m_currIndex == -1) {
			m_audioSource.Stop ();
		} else {
			if (m_currIndex < clips.Length) {
				m_audioSource.clip = clips [m_currIndex];
				m_audioSource.Play ();
			}
			if(onChanage != null)
				onChanage (m_currIndex);
		}
	}

	void Update () {
		int index = Mathf.RoundToInt (playIndex);
		// Only whole values are applied: 1.4 rounds to 1 but fails index == playIndex, so it is
		// skipped until the value is exactly 1. An index past the array changes no clip but is
		// still recorded and reported.
		if (index == playIndex && m_currIndex != index) {
			if (index == -1) {
				m_audioSource.Stop ();
			} else if (index < clips.Length) {
				m_audioSource.clip = clips [index];
				if (!m_isStopped)
					m_audioSource.Play ();
			}
			m_currIndex = index;
			if(onChanage != null)
				onChanage (m_currIndex);
		}
	}

	public void StopAudio(){
		m_isStopped = true;
		m_cacheIsPlay = m_audioSource.isPlaying;
		if (m_audioSource.isPlaying) {
			m_audioSource.Pause ();
		}
	}

	public void ResumeAudio(){
		m_isStopped = false;
		if (m_cacheIsPlay) {
			m_audioSource.Play ();
		}
	}

	private void OnAudio(int i) {
		playIndex = i;
	}
}
