// Stand-in for Easy Movie Texture (MediaPlayerCtrl): plain video player; keeps its state, advances while playing and reports END.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

	public string m_strFileName = string.Empty;
	// Length of the loaded clip in milliseconds; no video is decoded, so it is 0 unless the host sets it.
	public int m_iDurationMs;
	MEDIAPLAYER_STATE state = MEDIAPLAYER_STATE.NOT_READY;
	float seekMs;

	public void Load(string strFileName)
	{
		m_strFileName = strFileName;
		seekMs = 0f;
		state = MEDIAPLAYER_STATE.READY;
	}

	public void Play()
	{
		if (state != MEDIAPLAYER_STATE.NOT_READY && state != MEDIAPLAYER_STATE.ERROR) state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
	}

	public void Stop()
	{
		state = MEDIAPLAYER_STATE.STOPPED;
		seekMs = 0f;
	}

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return state;
	}

	public int GetSeekPosition()
	{
		return (int)seekMs;
	}


	public void Resize()
	{
	}

	void Update()
	{
		if (state != MEDIAPLAYER_STATE.PLAYING) return;
		seekMs += Time.deltaTime * 1000f;
		if (seekMs >= m_iDurationMs)
		{
			seekMs = m_iDurationMs;
			state = MEDIAPLAYER_STATE.END;
		}
	}
}
