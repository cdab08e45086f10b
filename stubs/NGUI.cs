// Stand-in for NGUI: a label's text and a sprite's colour, components on a GameObject that the host shows.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text = string.Empty;
}

public class UISprite : MonoBehaviour {
	public Color color = Color.white;
}
