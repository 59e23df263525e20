/*
 * Supplies an image, a description and an id for showing an entry in a preview.
 */
using UnityEngine;

public interface IPreviewable {
	Texture2D previewImage { get; }
	string description { get; }
	string id { get; }
}
