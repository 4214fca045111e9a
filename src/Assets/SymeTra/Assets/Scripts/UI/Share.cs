/*
 * Saves the assigned image as a PNG in the temp cache and opens the native share sheet with it.
 * When asked to, it calls Unlock after sharing.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class Share : MonoBehaviour {

	IEnumerator TakeSSAndShare (bool unlock)
	{
		yield return new WaitForEndOfFrame();

		// Only the first call writes the file and destroys the texture; later calls reuse the
		// saved path.
		if(filePath == null)
		{
		filePath = System.IO.Path.Combine(Application.temporaryCachePath, "sharedimg.png");
		File.WriteAllBytes(filePath, shareimg.EncodeToPNG());
	// To avoid memory leaks
		Destroy(shareimg);
		}
		new NativeShare().AddFile(filePath)
			.SetSubject("Dog Training Clicker").SetText("Try this FREE Dog Training Clicker app: https://share.example/download").Share ();
	
			if (unlock) 
		{
		Unlock ();
		}
	}

	// Show Native OS share window, attach image
	public void ShareButton () {
		StartCoroutine (TakeSSAndShare (false));
	}

	public void ShareUnlock () {
		StartCoroutine (TakeSSAndShare (true));
	}

	public Texture2D shareimg;

	private string filePath;

	void Unlock () 
	{
					
	}
}
