using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Vertical scroll slider. The handle is dragged within the line, and curIndex gives the first
/// visible item when 12 items fit in view.
/// </summary>
public class Csuszka : MonoBehaviour {
	private bool mouseHere;
	private bool dragged;
	private float cursorDistance;

	public Image handle;
	public RectTransform handleTransform;
	public RectTransform lineTransform;

	public Color handleDefaultColor = Color.grey;
	public Color handleMouseHereColor = Color.green;
	public Color handleDraggedColor = Color.white;

	public int curIndex;
	private int zoneNumbers;

	public void OnMouseEnter(){
		mouseHere = true;

		handle.color = handleMouseHereColor;
	}
	public void OnMouseExit(){
		mouseHere = false;

		handle.color = handleDefaultColor;
	}

	public void OnMouseDown(){
		if(mouseHere){
			handle.color = handleDraggedColor;
			CalculateCursorDistance();
			dragged = true;
		}
	}

	public void OnMouseUp(){
		dragged = false;

		if(mouseHere){
			handle.color = handleMouseHereColor;
		}
		else{
			handle.color = handleDefaultColor;
		}
	}

	private void IndexingByPos(){
		// Number of scroll steps: the total items minus the 12 visible ones. For 20 buttons this
		// is 8 steps over the free travel.
		var baseIdxZone = zoneNumbers - 12f;

		var oneZone = (lineTransform.sizeDelta.y - handleTransform.sizeDelta.y) / baseIdxZone;
		var relativeDist = handleTransform.anchoredPosition.y;

		// The handle y runs from 0 down to negative values, so it is negated before dividing. For
		// example, 160 free units over 8 steps gives 20 per step, and y = -45 gives index 2. With
		// 12 or fewer items there is no step and every item fits, so the index stays 0.
		curIndex = baseIdxZone > 0 ? Mathf.FloorToInt(relativeDist / (oneZone * -1)) : 0;
	}

	private void CalculateCursorDistance(){
		var cursorY = (Screen.height - Input.mousePosition.y);
		// Converts screen pixels into a 1080-high reference space, flipped so that down is
		// negative. This matches anchoredPosition.
		cursorY /= Screen.height / 1080.0f;
		cursorY *= -1;

		var handleY = lineTransform.anchoredPosition.y + handleTransform.anchoredPosition.y;
		// Offset between the grab point and the handle. It is kept while dragging so the handle
		// does not jump to the cursor.
		cursorDistance = handleY - cursorY;
	}

	private void PositioningSlider(){
		float yPos = Input.mousePosition.y;

		//fordítsuk meg felfelé, méretezzük, és fordítsuk meg az yanchored(a csúszka helyét) hozzá
		yPos = ((Screen.height - yPos) - lineTransform.anchoredPosition.y * -1.0f * (Screen.height / 1080.0f)) * -1.0f;
		yPos /= (Screen.height / 1080.0f);

		// Lowest allowed y: the line length minus the handle length, with a 5-unit margin.
		var maxYPos = (lineTransform.sizeDelta.y * -1.0f) + handleTransform.sizeDelta.y - 5.0f;

		yPos += cursorDistance; //az a távolság, ahol megnyomtuk

		//ha elértük a felső élt
		if(yPos > 0){
			yPos = 0;
		}
		//ha elértük az alsó élt
		else if(yPos < maxYPos){
			yPos = maxYPos;
		}

		//set
		var vect = handleTransform.anchoredPosition;
		vect.y = yPos;

		handleTransform.anchoredPosition = vect;
	}

	private void Update(){
		if(dragged){
			PositioningSlider();
			IndexingByPos();
		}
	}

	public void SetSizes(int buttonsNum){
		zoneNumbers = buttonsNum;

		var TransY = lineTransform.sizeDelta.y;
		var HTSize = handleTransform.sizeDelta;
 
		// Handle length is in proportion to the visible share of the items, 12 out of buttonsNum.
		// For example, a 400-long line with 24 buttons gives 200. Zero buttons leads to a division
		// by zero.
		HTSize.y = TransY * (12f / buttonsNum); //az aránynak megfelelően, hány darab zóna látszik... esetleg mindegyik

		// Minimum handle length, so it stays grabbable when there are many items.
		if(HTSize.y < 10){
			HTSize.y = 10;
		}

		handleTransform.sizeDelta = HTSize;
 
		//box collider változtatása boxCollider scale * w h

		var colli = handleTransform.gameObject.GetComponent<BoxCollider2D>();

		var colliSize = colli.size;
		var colliOffset = colli.offset;
 
		colliSize.y = HTSize.y;
		colli.size = colliSize; 

		// The handle pivot is at its top edge, so the collider is moved down by half its height to
		// cover it.
		colliOffset.y = HTSize.y / 2.0f * -1.0f;
		colli.offset = colliOffset;
	}
}
