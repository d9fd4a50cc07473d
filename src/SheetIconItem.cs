/*
 * Serializable data holder pairing a square ID with its scene objects.
 */
using UnityEngine;

[System.Serializable]
public class SheetIconItem {
	public int sqareID;
	public Transform parent;
	public UITexture texture;
	public UIWidget getIcon;
	public GameObject nextSheet;
} // class SheetIconItem
