using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Adjusts the CanvasScaler on the same object for wide screens before other scripts lay out the
/// UI.
/// </summary>
public class MrJack_CanvasTool : MonoBehaviour
{
	public MrJack_CanvasTool ()
	{
	}

	void Awake ()
	{
		// On full-screen devices match by height (1) so the UI keeps its vertical size and gains
		// width.
		if (CommonFunc.IsFullScreenDevice) {
			Debug.Log ("屏宽比大于1334/750");
			transform.GetComponent<CanvasScaler> ().matchWidthOrHeight = 1;
		}
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
