using UnityEngine;

/// <summary>
/// One button object and its tk2dSprite. The state shows as a tint of the sprite; a checkbox shows
/// its check by the sprite's name ("Checkbox Checked" or "Checkbox").
/// </summary>
public class ButtonClass
{
	public enum ButtonState { None, Hover, Pressed };

	public GameObject gameObject;
	public tk2dSprite sprite;
	public ButtonState state = ButtonState.None;

	/// <summary>
	/// Buttons faded with their menu keep the sprite's alpha when the state changes.
	/// </summary>
	bool fadesWithMenu;
	bool isCheckbox;

	public void SetGameObject(GameObject obj, bool fades = false, bool checkbox = false)
	{
		gameObject = obj;
		sprite = obj.GetComponent<tk2dSprite>();
		fadesWithMenu = fades;
		isCheckbox = checkbox;
	}

	public void SetGameObject(GameObject obj, string spriteName, bool fades, bool checkbox, bool startChecked)
	{
		SetGameObject(obj, fades, checkbox);
		sprite.SetSprite(spriteName);
		if(checkbox)
			SetCheckboxChecked(startChecked);
	}

	/// <summary>
	/// With show false only the state changes, the sprite is left as it is.
	/// </summary>
	public void SetState(ButtonState s, bool show = true)
	{
		state = s;
		// A pressed box shows checked; the caller unchecks it or its group's other boxes.
		if(isCheckbox && s == ButtonState.Pressed)
			SetCheckboxChecked(true);
		if(show && sprite != null)
		{
			float shade = s == ButtonState.None ? 1.0f : (s == ButtonState.Hover ? 0.8f : 0.6f);
			sprite.color = new Color(shade, shade, shade, fadesWithMenu ? sprite.color.a : 1.0f);
		}
	}

	/// <summary>
	/// None and Hover follow the pointer over the button's collider; Pressed is left alone.
	/// </summary>
	public void CheckHover(Camera cam)
	{
		Ray ray = cam.ScreenPointToRay(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 30));
		RaycastHit hit;

		if(gameObject.collider.Raycast(ray, out hit, 100.0f))
		{
			if(state == ButtonState.None)
				SetState(ButtonState.Hover);
		}
		else if(state == ButtonState.Hover)
		{
			SetState(ButtonState.None);
		}
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

	public void SetCheckboxChecked(bool check)
	{
		if(isCheckbox)
			sprite.SetSprite(check ? "Checkbox Checked" : "Checkbox");
	}
}
