using UnityEngine;
using System.Collections;

public class WebImageDisplay : MonoBehaviour {

    public UITexture sprite;
    public string imageUrl = "http://tinyurl.com/cds23w5";

	private bool _started;

    /// <summary>
    /// Loads imageUrl; a later one is loaded by SetImageUrl.
    /// </summary>
    void Start () {
		
		if (sprite == null)
		{
			sprite = GetComponent<UITexture>();
			if (sprite == null)
			{
				return;
			}
		}

		_started = true;
		StartCoroutine(LoadImage(imageUrl));
	}

	/// <summary>
	/// Sets imageUrl, and loads it now if Start has already run; else Start loads it.
	/// </summary>
	public void SetImageUrl(string url)
	{
		imageUrl = url;
		if (_started)
		{
			StartCoroutine(LoadImage(imageUrl));
		}
	}

	public IEnumerator LoadImage(string imageUrl)
	{
		WWW loader = new WWW(imageUrl);
		yield return loader;
		
		// A failed download, or one that a newer imageUrl has replaced, keeps the current picture
		// rather than showing the error placeholder or a stale one.
		if (!string.IsNullOrEmpty(loader.error) || imageUrl != this.imageUrl)
		{
			yield break;
		}
		
		Texture2D texture = loader.texture;
		Shader shader = Shader.Find("Unlit/Transparent Colored");

		// Without the shader, the texture keeps its old material.
		if (shader != null)
		{
			Material material = new Material(shader);
			material.mainTexture = texture;
			
			sprite.material = material;
            sprite.color = Color.white;
			sprite.MakePixelPerfect();
		}
	}
}
