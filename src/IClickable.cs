/// <summary>
/// Something clickable in the scene, with its own cursor and an enable switch.
/// </summary>
public interface IClickable {
	bool enabled { get; set; }
	MouseCursor cursor { get; }
	bool Click();
}
