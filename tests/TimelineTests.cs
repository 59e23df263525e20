/*
 * Checks timeline editing through a subclass that records each state change instead of acting on
 * it. The tests cover adding and deleting states, signals reaching only known states, and the
 * ordering of the global timelines list. They also cover inserting, deleting and shifting actions
 * within one state, where the setup action stays first, plus state locks in settings and the
 * case-insensitive sort of action buttons. Most tests call Play.Start first so a level and its
 * controllers exist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A timeline that records the states it is switched to.</summary>
public class RecordingTimeline : Timeline
{
	public List<string> changes = new List<string>();
	/// <summary>
	/// Replaces the base change so a signal's effect is just an entry here, in call order.
	/// </summary>
	protected override void ChangeState(string state) { changes.Add(state); }
}

/// <summary>Timeline editing: states, signals and the list of timelines.</summary>
public class TimelineTests
{
	/// <summary>
	/// The position set here is copied into each new state's setup action.
	/// </summary>
	static RecordingTimeline New(string name, Vector3 position)
	{
		RecordingTimeline timeline = new GameObject(name).AddComponent<RecordingTimeline>();
		timeline.transform.position = position;
		return timeline;
	}

	[Fact]
	public void AddStateStartsWithASetupActionAtTheTimelinesPositionAndNeverTwice()
	{
		Play.Start("TestLoad");
		RecordingTimeline timeline = New("Guard", new Vector3(1, 2, 3));
		timeline.AddState("s_Walk");
		timeline.AddState("s_Talk");
		// Adding an existing state again does nothing.
		timeline.AddState("s_Walk");
		Assert.Equal(new[] { "s_Walk", "s_Talk" }, timeline.states.Select(s => s.name));
		// A new state holds one setup action, a TimelineInitComponent, on the timeline's own
		// object, carrying the timeline's position and the state name.
		TimelineComponent setup = Assert.Single(timeline.GetState("s_Walk").actions);
		Assert.IsType<TimelineInitComponent>(setup);
		Assert.Equal(new Vector3(1, 2, 3), ((TimelineInitComponent)setup).position);
		Assert.Equal("s_Walk", setup.state);
		Assert.Same(timeline, setup.GetComponent<Timeline>());
		Assert.True(timeline.HasState("s_Talk"));
		Assert.False(timeline.HasState("s_Run"));
		Assert.Null(timeline.GetState("s_Run"));
	}

	[Fact]
	public void DeleteStateRemovesItAndDestroysItsActions()
	{
		Play.Start("TestLoad");
		RecordingTimeline timeline = New("Guard", Vector3.zero);
		timeline.AddState("s_Walk");
		timeline.AddState("s_Talk");
		TimelineComponent wait = timeline.gameObject.AddComponent<WaitIntroAction>();
		timeline.GetState("s_Walk").AddAction(wait, null);
		TimelineComponent setup = timeline.GetState("s_Walk").actions[0];
		// Deleting a state destroys its actions too; Unity's == null reports them gone, while the
		// other state's setup action survives.
		timeline.DeleteState("s_Walk");
		Assert.Equal(new[] { "s_Talk" }, timeline.states.Select(s => s.name));
		Assert.True(wait == null);
		Assert.True(setup == null);
		Assert.NotNull(timeline.GetState("s_Talk").actions[0]);
		// Deleting a missing state is a no-op.
		timeline.DeleteState("s_Walk");
		Assert.Single(timeline.states);
	}

	[Fact]
	public void SignalsChangeOnlyToStatesTheTimelineHas()
	{
		Play.Start("TestLoad");
		RecordingTimeline timeline = New("Guard", Vector3.zero);
		timeline.AddState("s_Open");
		// A signal for a state the timeline lacks is ignored; one sent through GameController
		// reaches the timeline like a direct signal.
		timeline.Signal("s_Close");
		timeline.Signal("s_Open");
		GameController.get.SendSignal("s_Open");
		GameController.get.SendSignal("s_Other");
		Assert.Equal(new[] { "s_Open", "s_Open" }, timeline.changes);
	}

	[Fact]
	public void TimelinesListThoseInUseFirstThenByNameAndFollowNewAndDestroyedOnes()
	{
		Play.Start("TestLoad");
		// Only c's current state exists, so c alone counts as in use. b names a missing state and
		// is sorted with the rest by name ignoring case.
		RecordingTimeline b = New("bravo", Vector3.zero), a = New("Alpha", Vector3.zero), c = New("charlie", Vector3.zero);
		c.AddState("s_Idle");
		c.currentState = "s_Idle";
		b.currentState = "s_Missing";
		Assert.Equal(new[] { "charlie", "Alpha", "bravo" }, Timeline.timelines.Select(t => t.name));

		New("able", Vector3.zero);
		// "able" sorts before "Alpha" only when case is ignored; new timelines join the list and
		// destroyed ones leave it.
		Assert.Equal(new[] { "charlie", "able", "Alpha", "bravo" }, Timeline.timelines.Select(t => t.name));
		Object.DestroyImmediate(a.gameObject);
		Assert.Equal(new[] { "charlie", "able", "bravo" }, Timeline.timelines.Select(t => t.name));
	}
}

/// <summary>The ordered actions of one state; the setup action stays first.</summary>
public class TimelineStateTests
{
	/// <summary>
	/// Returns count + 1 actions, because index 0 is the setup action AddState creates.
	/// </summary>
	static TimelineComponent[] Actions(out TimelineState state, int count)
	{
		Play.Start("TestLoad");
		GameObject go = new GameObject("Track");
		go.AddComponent<IntroTrack>().AddState("s_Intro");
		state = go.GetComponent<IntroTrack>().GetState("s_Intro");
		for(int i = 0; i < count; i++)
			state.AddAction(go.AddComponent<WaitIntroAction>(), null);
		return state.actions.ToArray();
	}

	[Fact]
	public void AddActionAppendsOrInsertsAfterAnotherElseAtTheEndAndTakesTheStateName()
	{
		TimelineState state;
		TimelineComponent[] a = Actions(out state, 2);
		TimelineComponent inserted = a[0].gameObject.AddComponent<ShowImageIntroAction>();
		// Inserting after a[1] puts the action before a[2], and the action takes the state's name.
		state.AddAction(inserted, a[1]);
		Assert.Equal(new[] { a[0], a[1], inserted, a[2] }, state.actions);
		Assert.Equal("s_Intro", inserted.state);
		Assert.True(state.HasAction(inserted));
		TimelineComponent stranger = a[0].gameObject.AddComponent<WaitIntroAction>();
		Assert.False(state.HasAction(stranger));
		TimelineComponent last = a[0].gameObject.AddComponent<WaitIntroAction>();
		// An anchor that is not in the state falls back to appending at the end.
		state.AddAction(last, stranger);
		Assert.Equal(new[] { a[0], a[1], inserted, a[2], last }, state.actions);
	}

	[Fact]
	public void DeleteActionKeepsTheSetupAndReturnsTheNeighbour()
	{
		TimelineState state;
		TimelineComponent[] a = Actions(out state, 3);
		// The setup action cannot be deleted: the call returns it and the four actions remain.
		Assert.Same(a[0], state.DeleteAction(a[0]));
		Assert.Equal(4, state.actions.Length);
		// Deleting returns the following action, or the preceding one when the last is removed,
		// and destroys the deleted action.
		Assert.Same(a[3], state.DeleteAction(a[2]));
		Assert.True(a[2] == null);
		Assert.Same(a[1], state.DeleteAction(a[3]));
		Assert.Equal(new[] { a[0], a[1] }, state.actions);
	}

	[Fact]
	public void ShiftsSwapNeighboursButNeverMoveTheSetupOrPastTheEnds()
	{
		TimelineState state;
		TimelineComponent[] a = Actions(out state, 3);
		// None of these moves is allowed: a[1] cannot pass the setup, the setup cannot move, and
		// the last action cannot go right.
		state.ShiftLeft(a[1]);
		state.ShiftRight(a[0]);
		state.ShiftRight(a[3]);
		Assert.Equal(a, state.actions);
		state.ShiftLeft(a[3]);
		Assert.Equal(new[] { a[0], a[1], a[3], a[2] }, state.actions);
		state.ShiftRight(a[1]);
		Assert.Equal(new[] { a[0], a[3], a[1], a[2] }, state.actions);
	}
}

public class TimelineSettingsTests
{
	[Fact]
	public void StatesLockOnceAndUnlockAlone()
	{
		TimelineSettings settings = ScriptableObject.CreateInstance<TimelineSettings>();
		settings.LockState("s_Walk");
		settings.LockState("s_Talk");
		// Locking twice keeps one entry, and unlocking a state that is not locked is a no-op.
		settings.LockState("s_Walk");
		Assert.Equal(new[] { "s_Walk", "s_Talk" }, settings.lockedStates);
		settings.UnlockState("s_Walk");
		settings.UnlockState("s_Run");
		Assert.Equal(new[] { "s_Talk" }, settings.lockedStates);
		Assert.True(settings.IsStateLocked("s_Talk"));
		Assert.False(settings.IsStateLocked("s_Walk"));
	}

	[Fact]
	public void ActionButtonsSortByNameIgnoringCase()
	{
		ActionButton[] buttons = new[] { "wait", "Fade", "audio", "Show" }.Select(n => new ActionButton(n, n + "IntroAction")).ToArray();
		// The comparer orders by name ignoring case, so "audio" comes before "Fade".
		System.Array.Sort(buttons, new ActionButton.ActionButtonComparer());
		Assert.Equal(new[] { "audio", "Fade", "Show", "wait" }, buttons.Select(b => b.name));
	}
}
