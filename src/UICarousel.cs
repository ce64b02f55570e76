using UnityEngine;
using UnityEngine.UI;

public class UICarousel : MonoBehaviour
{
	public RectTransform panel;		// To hold the 'ScrollPanel'
	public Button[] item;			// To hold Individual Items
	public RectTransform center;	// To center the game objects


	GameObject prevButton;
	GameObject nextButton;
	float[] distance;	// To hold Distances of items' positions from the center object
	bool dragging = false;

	bool justStoppedDragging;

	float itemDistance;
	int itemMinNum; // item number at near to the center position
	float newX;
	float xitem1; //item 1
	float xitem2; //item 2

	void Start ()
	{
		// Find only returns active objects named PrevBtn and NextBtn, so both must be active at
		// Start.
		prevButton = GameObject.Find ("PrevBtn");
		nextButton = GameObject.Find ("NextBtn");

		// Allocating memory to the variable lengths.
		distance = new float[item.Length];

		// To get the item gameobject positions at runtime.

		xitem1 = item [1].GetComponent<RectTransform> ().anchoredPosition.x;
		// item needs at least two entries. The gap between the first two sets the page step for
		// all of them.
		xitem2 = item [0].GetComponent<RectTransform> ().anchoredPosition.x;

		// For example, items at x 0 and 400 give a step of 400, so page n is centred at panel x
		// -400n.
		itemDistance = Mathf.Abs (xitem1 - xitem2);
		item [0].GetComponent <Button> ().interactable = true;
	}


	void Update ()
	{
		for (int i = 0; i < item.Length; i++) {
			// To get distances of the gameobjects from the center object
			distance [i] = Mathf.Abs (center.transform.position.x - item [i].transform.position.x);
		}
		// To store the minimum value (which is closer to the center object)
		float minDist = Mathf.Min (distance);

		for (int a = 0; a < item.Length; a++) {
			// On a tie the last equal index wins.
			if (minDist == distance [a]) {
				// To get current item number
				itemMinNum = a;
			}
			
			// The lerp sits inside the item loop, so it runs item.Length times per frame. With 4
			// items about 1 − 0.95⁴ ≈ 18.5% of the gap closes each frame.
			if (!dragging) {
				if (justStoppedDragging) { // Scroll position is not exactly right after stopped dragging
					justStoppedDragging = false;
				}
				// To lerp the scrollview to the center of the item
				LerpToImg (itemMinNum * -itemDistance);
			}
		}

		if (item != null) {
			//deactivate prev button only if item = first item
			prevButton.SetActive (itemMinNum != 0);

			//deactivate next button only if item = last item
			nextButton.SetActive (itemMinNum != item.Length - 1);
		}
	}

	void LerpToImg (float position)
	{

		// To lerp the ScrollRect movement with Mathf.Lerp.
		newX = Mathf.Lerp (panel.anchoredPosition.x, position, 0.05f);
		Vector2 newPosition = new Vector2 (newX, panel.anchoredPosition.y);
		panel.anchoredPosition = newPosition;
	}

	public void startDrag ()
	{
		dragging = true; //set dragging to true
	}

	public void endDrag ()
	{
		dragging = false; //set dragging to false
		justStoppedDragging = true;
		disableButtons ();
	}

	/// <summary>
	/// newX is the last lerped value, so the panel jumps one step at once. Update then recomputes
	/// itemMinNum from the nearest item.
	/// </summary>
	public void nextBtn ()
	{
		// To set the next page to the right position if player already press the next btn
		newX = newX - itemDistance; // itemMinNum + 1
		Vector2 newPosition = new Vector2 (newX, panel.anchoredPosition.y);
		panel.anchoredPosition = newPosition;

		//Increase itemMinNum Value
		itemMinNum = itemMinNum + 1;
		disableButtons ();
	}

	public void prevBtn ()
	{
		// To set the prev page to the left position if player already press the prev btn
		newX = newX + itemDistance; // itemMinNum - 1

		Vector2 newPosition = new Vector2 (newX, panel.anchoredPosition.y);
		panel.anchoredPosition = newPosition;

		//Decrease itemMinNum Value
		itemMinNum = itemMinNum - 1;
		disableButtons ();
	}

	/// <summary>
	/// Only the centred item stays clickable, and itemMinNum must be a valid index of item.
	/// </summary>
	public void disableButtons ()
	{
		foreach (Button button in item) {
			button.interactable = false;
		}

		item [itemMinNum].GetComponent <Button> ().interactable = true;
	}
}
