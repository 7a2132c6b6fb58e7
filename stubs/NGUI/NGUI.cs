// Stand-in for NGUI (an asset-store widget library that no registry serves): labels, textures and
// the alpha and scale tweens that the emblem plays. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public Object ambigiousFont;
	public int fontSize;
}

public class UITexture : UIWidget
{
	public Material material;

	/// <summary>
	/// Would size the widget to its texture's pixels; there is no renderer to size it for.
	/// </summary>
	public void MakePixelPerfect()
	{
	}
}

/// <summary>
/// Moves a value from its start to its end over duration seconds, in the frame loop.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1;

	private float _factor;
	private bool _playing;

	public void ResetToBeginning()
	{
		_factor = 0;
		Sample( 0 );
	}

	public void PlayForward()
	{
		_playing = true;
	}

	void Update()
	{
		if ( _playing )
		{
			_factor = Mathf.Clamp01( _factor + Time.deltaTime / duration );
			Sample( _factor );
			_playing = _factor < 1;
		}
	}

	protected abstract void Sample( float factor );
}

/// <summary>
/// Fades the alpha of the widget on its object.
/// </summary>
public class TweenAlpha : UITweener
{
	public float from = 1;
	public float to = 1;

	protected override void Sample( float factor )
	{
		UIWidget widget = GetComponent<UIWidget>();
		widget.color = new Color( widget.color.r, widget.color.g, widget.color.b, Mathf.Lerp( from, to, factor ) );
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Sample( float factor )
	{
		transform.localScale = Vector3.Lerp( from, to, factor );
	}
}
