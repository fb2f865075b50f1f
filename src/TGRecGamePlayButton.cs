using UnityEngine;
using UnityEngine.UI;

public class TGRecGamePlayButton : MonoBehaviour {

	public enum ButtonStyle {
		HIDE_BUTTON = 0,
		DISABLE_BUTTON
	} 

	public TGRecGamePlay.TGRecGamePlayPosition cameraPosition;
	public ButtonStyle ifRecodingNotSupported;

	void Start () {
	
	}

	void OnEnable () {
		if (TGTools.Social != null){
			// Starts in the not-available state; the social update callback later re-checks
			// whether recording is supported.
			UpdateButtonState(false);

			TGTools.Social.onUpdatedSocialInformation+= onUpdatedSocialInformation;
		}
	}

	/// <summary>
	/// Avatar and name are ignored here; a social update only triggers a re-check of recording
	/// support.
	/// </summary>
	void onUpdatedSocialInformation(Texture2D userAvatar, string userName){
		UpdateButtonState(TGTools.RecordGameplay.RecordingAvailable ());
	}

	void UpdateButtonState(bool recordingAvailable){
		Button btnMe = GetComponent<Button>();
		
		// if recording is not available, it disables itself
		if (recordingAvailable){
			// set the onClick event listener
			btnMe.onClick.AddListener(() => {StartRecording();});
		} else {
			// disable the button
			if (ifRecodingNotSupported == ButtonStyle.DISABLE_BUTTON){
				btnMe.interactable = false;
			} else {
				// disable the component
				btnMe.gameObject.SetActive (false);
			}
			
			// disable script
			enabled = false;
		}
	}

	void OnDisable () {
		if (TGTools.Social != null){
			TGTools.Social.onUpdatedSocialInformation -= onUpdatedSocialInformation;
		}

		Button btnMe = GetComponent<Button>();
		// Clearing every listener means the next successful UpdateButtonState starts from an empty
		// onClick list.
		btnMe.onClick.RemoveAllListeners ();
	}

	// A button that hid or disabled itself has already run OnDisable but stays subscribed, so the
	// subscription ends here when the scene unloads it.
	void OnDestroy () {
		if (TGTools.Social != null){
			TGTools.Social.onUpdatedSocialInformation -= onUpdatedSocialInformation;
		}
	}

	void StartRecording(){
		TGTools.RecordGameplay.ShowRecGamePlay(cameraPosition);
	}
}
