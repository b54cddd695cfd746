/*
 * Jumps the linked ScrollRect to its bottom, where the vertical normalized position is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scroller : MonoBehaviour {

    public ScrollRect scrollRect;
	
	public void Scroll() {
        scrollRect.verticalNormalizedPosition = 0;
    }
}
