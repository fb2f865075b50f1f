/*
 * Holds recording overlay objects and hides the canvas and both stop buttons at Start.
 * ShowRecGamePlay calls StartRecording and ignores its position argument. RecordingAvailable and
 * IsRecording return false, and StopRecording shows the banner ad again.
 */
using UnityEngine;

public class TGRecGamePlay : MonoBehaviour
{
	public GameObject recGamePlayCanvas;
	public GameObject imageBlinkFaceCam;
	public GameObject imageBlinkScreenOnly;
	public GameObject stopButtonFaceCam;
	public GameObject stopButtonScreenOnly;
	
	void Start () {
		recGamePlayCanvas.SetActive(false);
		stopButtonFaceCam.SetActive(false);
		stopButtonScreenOnly.SetActive(false);
	}

	public enum TGRecGamePlayPosition
	{
		TOP_LEFT,
		MIDDLE_LEFT,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT,
		MIDDLE_RIGHT,
		TOP_RIGHT,
		TOP_CENTER
	}

	public void ShowRecGamePlay(TGRecGamePlayPosition position = TGRecGamePlayPosition.TOP_LEFT)
	{
		StartRecording();
	}

	private bool ShowCamPreview()
	{
		return false;
	}

	public bool RecordingAvailable()
	{
		return false;
	}

	private void StartRecording()
	{
	}

	public bool IsRecording()
	{
		return false;
	}

	public void StopRecording()
	{
		TGTools.Ads.ShowBanner();
	}

	float count = 0f;
	void Update () 
	{
		// Accumulates elapsed seconds since this component started; nothing resets it.
		count += Time.deltaTime;

		if (count > 3f)
		{
		

		}
	}
}
