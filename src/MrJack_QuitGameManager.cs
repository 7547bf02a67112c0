/*
 * Logs a message when Escape is pressed; the start and quit handlers are empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MrJack_QuitGameManager : MonoBehaviour
{
	public MrJack_QuitGameManager ()
	{
	}
	#region Lifecycle
	void Start ()
	{
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Debug.Log ("disConnect");
		}
	}

	void OnApplicationQuit ()
	{
	}
	#endregion Lifecycle
}
