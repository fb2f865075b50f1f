using UnityEngine;
using UnityEngine.UI;

public class TGButtonCloseInvoke : MonoBehaviour
{
	#region Unity's Methods

	// faz o update do jogo de acordo com o frame rate
	void Update()
	{
		// GetKey is true on every frame while the key is held, so the click fires repeatedly. The
		// Android back button maps to Escape.
		if (Input.GetKey(KeyCode.Escape))
		{
			GetComponent<Button>().onClick.Invoke();
		}
	}

	#endregion
}
