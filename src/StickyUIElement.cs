/*
 * Pins a UI element to the bottom-left world corner of another RectTransform, offset by posx and
 * posy, separately on each axis. With FloatMode.None the axis simply follows the anchor. LessThan
 * and MoreThan first reset the element to its preferred local coordinate, then move it to the
 * anchored position only when that lies below or above it. The result is the lower or higher of
 * the two values. ExecuteInEditMode makes this run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class StickyUIElement : MonoBehaviour {
	
	public RectTransform anchor;
	
	public float posx, posy;

	public float prefferedX, prefferedY;

	public bool controlx = false;
	
	public bool controly = false;

	public FloatMode horizontalFloat;
	public FloatMode verticalFloat;

	public enum FloatMode {
		None,
		LessThan,
		MoreThan
	}

	private RectTransform rt;

	void Start () {
		rt = (RectTransform)transform;
	}
	
	void Update () {
		if(anchor == null) return;
		
		// GetWorldCorners fills the corners starting at the bottom-left one, and index 0 is the
		// only corner used.
		Vector3[] fourCornersArray = new Vector3[4];
		anchor.GetWorldCorners(fourCornersArray);
		
		Vector3 pos = rt.position;
		if(controlx) {
			if(horizontalFloat == FloatMode.None) {
				pos.x = posx + fourCornersArray[0].x;
				rt.position = pos;
			} else if(horizontalFloat == FloatMode.LessThan) {
				float anchoredX = fourCornersArray[0].x + posx;
				pos.x = anchoredX;
				rt.localPosition = new Vector3(prefferedX, rt.localPosition.y, rt.localPosition.z);
				if(anchoredX < rt.position.x) {
					rt.position = pos;
				}
			} else if(horizontalFloat == FloatMode.MoreThan) {
				float anchoredX = fourCornersArray[0].x + posx;
				pos.x = anchoredX;
				rt.localPosition = new Vector3(prefferedX, rt.localPosition.y, rt.localPosition.z);
				if((anchoredX > rt.position.x)) {
					rt.position = pos;
				}
			}

		}
		// Re-read the position so the y step keeps the x just chosen instead of writing the stale
		// copy back.
		pos = rt.position;
		if(controly) {
			if(verticalFloat == FloatMode.None) {
				pos.y = posy + fourCornersArray[0].y;
				rt.position = pos;
			} else if(verticalFloat == FloatMode.LessThan) {
				float anchoredY = fourCornersArray[0].y + posy;
				pos.y = anchoredY;
				rt.localPosition = new Vector3(rt.localPosition.x, prefferedY, rt.localPosition.z);
				if(anchoredY < rt.position.y) {
					rt.position = pos;
				}
			} else if(verticalFloat == FloatMode.MoreThan) {
				float anchoredY = fourCornersArray[0].y + posy;
				pos.y = anchoredY;
				rt.localPosition = new Vector3(rt.localPosition.x, prefferedY, rt.localPosition.z);
				if((anchoredY > rt.position.y)) {
					rt.position = pos;
				}
			}
		}
	}
}
