using UnityEngine;
using UnityEngine.UI;

public class TGButtonCloseInvoke : MonoBehaviour
{
	#region Unity's Methods

	// faz o update do jogo de acordo com o frame rate
	void Update()
	{
		// GetKeyDown is true only on the frame the key goes down, so a held key clicks once. The
		// Android back button maps to Escape.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GetComponent<Button>().onClick.Invoke();
		}
	}

	#endregion
}
