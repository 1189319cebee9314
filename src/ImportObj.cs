/*
 * At start, turns on the linked object's GUIText and shows "Loading..." in it.
 */
using UnityEngine;

public class ImportObj : MonoBehaviour
{
	public TextAsset objFile;
	public TextAsset mtlFile;
	public GameObject loadingText;

	void Start ()
	{
		loadingText.guiText.enabled = true;
		loadingText.guiText.text = "Loading...";
	}

	void Update ()
	{
	}
}
