/*
 * Records whether a pointer is pressed on this element, and in IsGlobalTouch, for whichever UICast
 * element was last pressed or released.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UICast : MonoBehaviour, IPointerDownHandler, IEventSystemHandler, IPointerUpHandler
{
	public bool isTouch { get; private set; }

	public void OnPointerUp(PointerEventData eventData)
	{
		UICast.IsGlobalTouch = false;
		this.isTouch = false;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		UICast.IsGlobalTouch = true;
		this.isTouch = true;
	}

	public static bool IsGlobalTouch;
}
