using UnityEngine;
using System.Collections;

public class ZXCrash : MonoBehaviour {
	public Material mat1, mat2, mat3;

	public static bool crashed { get; private set; }

	public string displayText;
	public bool loading, crashing;

	public static ZXCrash main;

	private float timeStamp;

	public Vector2 textPos;
	public GUIStyle style1, style2;

	void Awake() {
		main = this;
		Reset();
	}

	void Update() {
		// The loading check stops a key press or the timeout from starting LoadSeq again while it
		// already runs.
		if(crashed && !loading) {
			if(Input.GetKeyDown("l") || Time.time - timeStamp > 10f) {
				StartCoroutine("LoadSeq");
			}
		}
	}

	public void Reset() {
		// Does nothing unless crashed is set, so the call from Awake has no effect while crashed
		// is false.
		if(!crashed) { return; }
		if(audio.isPlaying) {
			audio.Stop();
		}
		renderer.enabled = false;
		displayText = string.Empty;
		Camera.main.backgroundColor = Color.black;

		crashed = false;
	}

	public void Crash() {
		if(crashing) { return; }
		if(loading) {
			StopCoroutine("LoadSeq");
			loading = false;
		}
		Reset();
		StartCoroutine("CrashSeq");
	}

	public void Load() {
		if(!crashed || loading) { return; }
		StartCoroutine("LoadSeq");
	}

	private IEnumerator CrashSeq() {
		crashing = true;
		displayText = string.Empty;
		Camera.main.backgroundColor = Color.white;

		renderer.enabled = true;
		renderer.material = mat1;
		yield return new WaitForSeconds(0.5f);

		renderer.material = mat2;
		yield return new WaitForSeconds(0.1f);

		renderer.material = mat3;
		yield return new WaitForSeconds(2f);
		renderer.enabled = false;

		displayText = "© 1982 Sinclair Research Ltd";
		crashing = false;
		crashed = true;

		timeStamp = Time.time;
	}

	private IEnumerator LoadSeq() {
		if(!crashed) { yield break; }

		loading = true;
		displayText = "LOAD \"\"";
		yield return new WaitForSeconds(2f);
		audio.Play();

		yield return new WaitForSeconds(13.75f);
		Reset();

		loading = false;

		HROKGame.SplashScreen();
	}

	void OnGUI() {
		// Picks style2 only when the screen is wider than 820 pixels.
		GUIStyle style = (Screen.width > 800+20) ? style2 : style1;

		if(displayText != string.Empty) {
			Rect r = new Rect(Screen.width * textPos.x, (Screen.height * textPos.y) - 28, 800, 28);
			GUI.Label(r, displayText, style);
		}
	}
}
