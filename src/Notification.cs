/*
 * Builds a modal message box from a list of options and draws it each frame in the block it is
 * given. Options with a label become buttons, and any option asking for a pause makes the whole
 * box pause the game. Opened and Closed must be called in pairs: Opened saves the time scale and
 * Closed restores it. Pressing a button closes the block first and then runs the button's
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Modal message box shown by GUIController.ShowNotification: a box with the title, the text and
/// one button per button option. Without a button option it gets an OK button that only closes it.
/// </summary>
public class Notification
{
	/// <summary>
	/// An option with a label becomes a button; one made by Pause has no label and only adds its
	/// pause flag.
	/// </summary>
	public class Option
	{
		internal string label;
		internal Callback onClick;
		internal bool pause;
	}

	private const float maxWidth = 480.0f;
	private const float margin = 20.0f;
	private const float padding = 15.0f;
	private const float buttonHeight = 30.0f;

	private string text;
	private string title;
	private Option[] buttons;
	private bool pause;
	/// <summary>
	/// Set by Opened for Closed to restore; stays 1 if Opened never ran.
	/// </summary>
	private float previousTimeScale = 1.0f;

	public static Option OKButton(string label, Callback onClick)
	{
		return Button(label, onClick);
	}

	/// <summary>
	/// Button that only closes the notification.
	/// </summary>
	public static Option CancelButton(string label)
	{
		return Button(label, null);
	}

	public static Option CancelButton(string label, Callback onClick)
	{
		return Button(label, onClick);
	}

	public static Option Button(string label)
	{
		return Button(label, null);
	}

	public static Option Button(string label, Callback onClick)
	{
		Option option = new Option();
		option.label = label;
		option.onClick = onClick;
		return option;
	}

	/// <summary>
	/// With pause true the game is paused (Time.timeScale 0) while the notification is shown.
	/// </summary>
	public static Option Pause(bool pause)
	{
		Option option = new Option();
		option.pause = pause;
		return option;
	}

	// ------------------------------------------------------------------------------------------

	internal Notification(string text, string title, Option[] options)
	{
		this.text = text;
		this.title = title;

		List<Option> buttonList = new List<Option>();
		foreach(Option option in options) {
			if(option.label != null) {
				buttonList.Add(option);
			}
			// The flags are ORed, so one Pause(true) anywhere pauses, and a Pause(false) cannot
			// undo it.
			pause |= option.pause;
		}
		if(buttonList.Count == 0) {
			// The fallback button has no callback; a missing "OK" key shows the key itself.
			buttonList.Add(Button(Local.STR["OK"]));
		}
		buttons = buttonList.ToArray();
	}

	internal void Opened()
	{
		if(pause) {
			previousTimeScale = Time.timeScale;
			Time.timeScale = 0.0f;
		}
	}

	internal void Closed()
	{
		if(pause) {
			Time.timeScale = previousTimeScale;
		}
	}

	/// <summary>
	/// True if one of the buttons runs a method of target.
	/// </summary>
	internal bool Calls(object target)
	{
		foreach(Option button in buttons) {
			if(button.onClick != null && button.onClick.Target == target) {
				return true;
			}
		}
		return false;
	}

	internal void Draw(GUIController.GUIBlock block)
	{
		float width = Mathf.Min(maxWidth, Screen.width - 2.0f * margin);
		float innerWidth = width - 2.0f * padding;

		GUIContent titleContent = new GUIContent(title != null ? title : string.Empty);
		GUIContent textContent = new GUIContent(text);
		float titleHeight = title != null ? GUI.skin.box.CalcHeight(titleContent, innerWidth) : 0.0f;
		float textHeight = GUI.skin.label.CalcHeight(textContent, innerWidth);
		// Example: titleHeight 22 and textHeight 40 give 15+22+40+15+30+15 = 137.
		float height = padding + titleHeight + textHeight + padding + buttonHeight + padding;

		Rect rect = new Rect((Screen.width - width) / 2.0f, (Screen.height - height) / 2.0f, width, height);
		GUI.Box(rect, titleContent);

		float y = rect.y + padding + titleHeight;
		GUI.Label(new Rect(rect.x + padding, y, innerWidth, textHeight), textContent);
		y += textHeight + padding;

		// The buttons share the inner width with padding gaps: 450 inner and 3 buttons give
		// (450-30)/3 = 140 each.
		float buttonWidth = (innerWidth - padding * (buttons.Length - 1)) / buttons.Length;
		for(int i = 0; i < buttons.Length; i++) {
			Rect buttonRect = new Rect(rect.x + padding + i * (buttonWidth + padding), y, buttonWidth, buttonHeight);
			if(GUI.Button(buttonRect, buttons[i].label)) {
				Choose(block, buttons[i]);
				// Stops drawing the remaining buttons of a notification that has just been closed.
				return;
			}
		}
	}

	private void Choose(GUIController.GUIBlock block, Option button)
	{
		// The callback runs after the block is closed, so it finds this notification already gone.
		GUIController.get.CloseBlock(block);
		if(button.onClick != null) {
			button.onClick();
		}
	}
}
