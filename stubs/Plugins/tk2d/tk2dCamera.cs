// Stand-in for 2D Toolkit (tk2d): tk2dCamera and tk2dCameraAnchor (plain: they keep their settings).
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public float ZoomFactor = 1f;
}

public class tk2dCameraAnchor : MonoBehaviour
{
	public tk2dBaseSprite.Anchor AnchorPoint = tk2dBaseSprite.Anchor.UpperLeft;
}
