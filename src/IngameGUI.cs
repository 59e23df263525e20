using UnityEngine;

/// <summary>
/// Base of the per-level GUIs. The enabled GUI is the instance; Init runs once, from the first
/// OnEnable (subclasses declare their own Start and Update), and Clear runs when the GUI is
/// destroyed with its level.
/// </summary>
public class IngameGUI : MonoBehaviour
{
	protected static IngameGUI instance = null;

	private bool initialized = false;

	/// <summary>
	/// Called once, when the GUI is first enabled.
	/// </summary>
	protected virtual void Init()
	{
		initialized = true;
	}

	/// <summary>
	/// Closes the blocks this GUI draws and the notifications whose buttons call it.
	/// </summary>
	public virtual void Clear()
	{
		if(GUIController.exist) {
			GUIController.get.CloseBlocksOf(this);
		}
	}

	protected virtual void OnEnable()
	{
		instance = this;

		if(!initialized) {
			Init();
		}
	}

	protected virtual void OnDisable()
	{
		if(instance == this) {
			instance = null;
		}
	}

	private void OnDestroy()
	{
		Clear();
	}
}
