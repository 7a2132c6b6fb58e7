using UnityEngine;
using System.Collections;

public class WebImageDisplay : MonoBehaviour {

    public UITexture sprite;
    public string imageUrl = "http://tinyurl.com/cds23w5";

    /// <summary>
    /// imageUrl is read only here, so it must be set before Start runs.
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

		StartCoroutine(LoadImage(imageUrl));
	}

	public IEnumerator LoadImage(string imageUrl)
	{
		WWW loader = new WWW(imageUrl);
		yield return loader;
		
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
