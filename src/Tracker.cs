using UnityEngine;
using GameAnalyticsSDK;
using System.Collections.Generic;

/// <summary>
/// This script is essentially a wrapper for the GameAnalytics SDK.
/// </summary>
public class Tracker : MonoBehaviour
{
    public bool debugMode; // If this tracker should log all of the events it tracks

    private static string lastEvent; // The most recent event that was tracked
    private static string lastTimedEvent; // The most recent timed event that was tracked

    // Simple class to store info for timed events
    protected class TimedLogEvent { public string eventName; public float startTime; }
    protected static List<TimedLogEvent> timedEvents; // Used for keeping track of all of the timed events

    private bool initialized;

    // Keep one instance of the tracker that stays through scene switches
    // Based on the singleton pattern
    private static Tracker _instance = null;
    private static Tracker instance
    {
        get
        {
            if (_instance == null && Application.isPlaying)
            {
                // The first access while playing creates the tracker from its prefab in Resources;
                // outside play mode the getter returns null, so callers in edit mode get a null
                // reference on debugMode.
                _instance = Instantiate(Resources.Load("Standard/InScene/SGITracker", typeof(Tracker))) as Tracker;
                
                return _instance;
            }
            else if (_instance != null)
            {
                return _instance;
            }
            return null;
        }
        set { _instance = value; }
    }

    void Awake()
    {
        // Internally recommended Singleton "Awake" pattern (so true singletons aren't destroyed):
        // https://unity3d.com/learn/tutorials/projects/standard-assets-project-reference/singleton-awake-pattern
        if (_instance != null && _instance != this)
        {
            // A second copy arriving with a new scene destroys itself at once so the persistent
            // original keeps its timed event list and last event names.
            DestroyImmediate(gameObject); // Kill all children scripts too.
            enabled = false; // Kill the Tracker script. In singleton structure, the original Tracker should still exist!
            return; // Don't run any other code.
        }
        else
        {
            // Store this instance of the tracker
            instance = this;

            // Mark the one Tracker that is made to not be destroyed on scene loads.
            DontDestroyOnLoad(gameObject);

            // Initialize the timedEvents list to hold the timed events
            timedEvents = new List<TimedLogEvent>();

            // Initialize the string event variables
            lastEvent = string.Empty;
            lastTimedEvent = string.Empty;
            initialized = true;
        }
    }

	// Use this for initialization
	void Start () 
    {

	}

    // Sets the instance of the tracker to be null when it is destroyed
    void OnDestroy()
    {
        // Only the tracker in use clears the field; a copy that Awake destroys leaves the original.
        // Once cleared, the next access creates a fresh tracker from the prefab, which resets both
        // static event names and empties the timed event list.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void OnApplicationFocus(bool focus)
    {
        // Focus changes can arrive before Awake has set up the lists on a copy that is about to be
        // destroyed, so nothing is sent until this instance has finished setting up.
        if (initialized)
        {
            if (focus)
            {
                // An open timed event takes precedence over a plain event, so only one ":resumed"
                // or ":paused" event is sent per focus change.
                if (lastTimedEvent != string.Empty)
                {
                    // Find the event with the corresponding name (if it exists)
                    int index = -1;
                    // After the loop, index equals Count - 1 when nothing matched, so the bounds
                    // check below does not rule out a miss and the last entry's start time can be
                    // used.
                    foreach (TimedLogEvent e in timedEvents)
                    {
                        index++;
                        if (e.eventName == lastTimedEvent)
                        {
                            break;
                        }
                    }
                    // The value sent is the seconds elapsed since the timed event started, for
                    // example started at 12.5 and resumed at 40.0 gives 27.5.
                    if (index != -1 && index < timedEvents.Count)
                    {
                        // Track the timed event on the regular event list
                        GA.API.Design.NewEvent(lastTimedEvent + ":resumed", Time.time - timedEvents[index].startTime);
                    }
                    // The debug line is written even when no matching entry was found and no event
                    // was sent.
                    if (instance.debugMode)
                    {
                        Debug.Log("Tracked event: " + lastTimedEvent + ":resumed");
                    }
                }
                else if (lastEvent != string.Empty)
                {
                    // Track the regular event
                    GA.API.Design.NewEvent(lastEvent + ":resumed");
                    if (instance.debugMode)
                    {
                        Debug.Log("Tracked event: " + lastEvent + ":resumed");
                    }
                }
            }
            else
            {
                // Pausing reports elapsed time but keeps the entry, so the later ":resumed" and
                // ":end" events still measure from the original start.
                if (lastTimedEvent != string.Empty)
                {
                    // Find the event with the corresponding name (if it exists)
                    int index = -1;
                    foreach (TimedLogEvent e in timedEvents)
                    {
                        index++;
                        if (e.eventName == lastTimedEvent)
                        {
                            break;
                        }
                    }
                    if (index != -1 && index < timedEvents.Count)
                    {
                        // Track the timed event on the regular event list
                        GA.API.Design.NewEvent(lastTimedEvent + ":paused", Time.time - timedEvents[index].startTime);
                    }
                    if (instance.debugMode)
                    {
                        Debug.Log("Tracked event: " + lastTimedEvent + ":paused");
                    }
                }
                else if (lastEvent != string.Empty)
                {
                    // Track the regular event
                    GA.API.Design.NewEvent(lastEvent + ":paused");
                    if (instance.debugMode)
                    {
                        Debug.Log("Tracked event: " + lastEvent + ":paused");
                    }
                }
            }
        }
    }

    /// <summary>
    /// No initialized check is made here; it relies on Awake having already created the list on the
    /// surviving instance.
    /// </summary>
    void OnApplicationQuit()
    {
        if (lastTimedEvent != string.Empty)
        {
            // Find the event with the corresponding name (if it exists)
            int index = -1;
            foreach (TimedLogEvent e in timedEvents)
            {
                index++;
                if (e.eventName == lastTimedEvent)
                {
                    break;
                }
            }
            if (index != -1 && index < timedEvents.Count)
            {
                // Track the timed event on the regular event list
                GA.API.Design.NewEvent(lastTimedEvent + ":quit", Time.time - timedEvents[index].startTime);
                // On quit the open timed event is dropped, so its ":end" event is never sent.
                timedEvents.RemoveAt(index);
            }
            if (instance.debugMode)
            {
                Debug.Log("Tracked event: " + lastTimedEvent + ":quit");
            }
        }
        else if(lastEvent != string.Empty)
        {
            // Track the regular event
            GA.API.Design.NewEvent(lastEvent + ":quit");
            if (instance.debugMode)
            {
                Debug.Log("Tracked event: " + lastEvent + ":quit");
            }
        }
    }

    /// <summary>
    /// Tracks the event with the given eventName.
    /// </summary>
    public static void LogEvent(string eventName)
    {
        // Only this overload records lastEvent; value and position events are never repeated on
        // pause, resume or quit.
        GA.API.Design.NewEvent(eventName);

        // Store this most recent event
        lastEvent = eventName;

        // Log it if the debug flag is set
        if (instance.debugMode)
        {
            Debug.Log("Tracked event: " + eventName);
        }
    }

    /// <summary>
    /// Tracks the event with the given eventName and the given eventValue.
    /// </summary>
    public static void LogEvent(string eventName, float eventValue)
    {
        GA.API.Design.NewEvent(eventName, eventValue);

        // Log it if the debug flag is set
        if (instance.debugMode)
        {
            Debug.Log("Tracked event: " + eventName + " value: " + eventValue.ToString());
        }
    }

    /// <summary>
    /// Tracks the event with the given eventName and the given trackPosition Vector3.
    /// </summary>
    public static void LogEvent(string eventName, Vector3 trackPosition)
    {
        GA.API.Design.NewEvent(eventName, trackPosition);

        // Log it if the debug flag is set
        if (instance.debugMode)
        {
            Debug.Log("Tracked event: " + eventName + " position: " + trackPosition.ToString());
        }
    }

    /// <summary>
    /// Tracks the event with the given eventName, eventValue, and trackPosition Vector3.
    /// </summary>
    public static void LogEvent(string eventName, float eventValue, Vector3 trackPosition)
    {
        GA.API.Design.NewEvent(eventName, eventValue, trackPosition);

        // Log it if the debug flag is set
        if (instance.debugMode)
        {
            Debug.Log("Tracked event: " + eventName + " value: " + eventValue.ToString() + " position: " + trackPosition.ToString());
        }
    }

    /// <summary>
    /// Tracks the event with the given eventName and the values of the floats x, y, and z.
    /// Yeah I don't have any idea what these would be used for because the 'x', 'y', and 'z' params are super vague.
    /// Apparently this function is used to track positions, so I added this additional function using Vector3 above  ^_^
    /// </summary>
    public static void LogEvent(string eventName, float x, float y, float z)
    {
        GA.API.Design.NewEvent(eventName, x, y, z);

        // Log it if the debug flag is set
        if (instance.debugMode)
        {
            Debug.Log("Tracked event: " + eventName + " x-value: " + x.ToString() + " y-value: " + y.ToString() + " z-value: " + z.ToString());
        }
    }

    /// <summary>
    /// Beginning and ending time (timed event) logging methods below
    /// </summary>

    /// <summary>
    /// Tracks the start of the timed event with the given eventName.
    /// </summary>
    public static void StartTimedEvent(string eventName)
    {
        // The tracker is made first, since its Awake starts the timed event list afresh.
        Tracker tracker = instance;

        // Set the most recent timed event
        lastTimedEvent = eventName;

        // The name is stored even if an entry with the same name is already open, so duplicates
        // pile up in the list and EndTimedEvent closes the earliest one first.
        GA.API.Design.NewEvent(eventName + ":start");

        // Add a new timed event to the array with the given eventName and start time
        TimedLogEvent log = new TimedLogEvent();
        log.eventName = eventName;
        // Time.time does not advance while the game is paused in the editor and is scaled by
        // timeScale, so measured durations follow game time rather than wall time.
        log.startTime = Time.time;
        timedEvents.Add(log);

        // Log it if the debug flag is set
        if (instance.debugMode)
        {
            Debug.Log("Tracked time event START: " + eventName + " at time " + Time.time.ToString());
        }
    }

    /// <summary>
    /// Tracks the end of the timed event with the given eventName.
    /// </summary>
    public static void EndTimedEvent(string eventName)
    {
        // The tracker is made first, since its Awake starts the timed event list afresh.
        Tracker tracker = instance;

        // Find the event with the corresponding name (if it exists)
        int index = -1;

        foreach (TimedLogEvent e in timedEvents)
        {
            index++;
            // This writes every name it scans to the log, whatever the debugMode setting.
            Debug.Log(e.eventName);
            if (e.eventName == eventName)
            {
                break;
            }
        }
        // The name comparison is what separates a real match from the loop ending on the last
        // entry without a match.
        if (index != -1 && index < timedEvents.Count && timedEvents[index].eventName == eventName)
        {
            // Track the event using the start time and end times
            GA.API.Design.NewEvent(eventName + ":end", Time.time - timedEvents[index].startTime);
            // Remove it from the list of timed events
            timedEvents.RemoveAt(index);
        }
        else
        {
            Debug.LogError("You tried to stop a timed (GameAnalytics) event that was never started with the event name: " + eventName);
        }

        // Log it if the debug flag is set
        if (instance.debugMode)
        {
            Debug.Log("Tracked time event END: " + eventName + " at time " + Time.time.ToString());
        }

        // Reset the last timed event, if it is the one that ended
        if (lastTimedEvent == eventName)
        {
            lastTimedEvent = string.Empty;
        }
    }
}
