/*
 * Keeps one store of named variables, created on first access and kept across level loads. Writes
 * go through Write or the storageData setter, which pass the numbers before and after to Notify.
 * Notify calls the exact-name subscribers and then every subscriber whose prefix starts the name,
 * and does so only when the number changed. Strings count as their parsed number, or 0.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Named game variables: numbers (flags are 1) and strings. Numbers read back as any numeric type,
/// unset numbers read 0 and unset strings read empty. Subscribers hear every numeric change.
/// </summary>
public class InfoController : MonoBehaviour {
	private static InfoController instance;
	
	public static InfoController get {
		get {
			if(instance == null) {
				instance = new GameObject("InfoController").AddComponent<InfoController>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
	
	public static bool exist {
		get { return instance != null; }
	}
	
	/// <summary>
	/// Values are only strings or boxed floats. ToNumber and IsVariableSet unbox non-strings
	/// straight to float, so any other stored type would fail that cast.
	/// </summary>
	private Dictionary<string, object> variables = new Dictionary<string, object>();
	private Dictionary<string, VariableChanged> subscribers = new Dictionary<string, VariableChanged>();
	private Dictionary<string, PartialVariableChanged> partialSubscribers = new Dictionary<string, PartialVariableChanged>();
	
	public Hashtable storageData {
		get {
			Hashtable data = new Hashtable();
			foreach(KeyValuePair<string, object> variable in variables) {
				data[variable.Key] = variable.Value;
			}
			return data;
		}
		set {
			// The new set is fully in place before any handler runs, so handlers read the restored
			// values.
			Dictionary<string, object> old = variables;
			variables = new Dictionary<string, object>();
			foreach(DictionaryEntry entry in value) {
				// Non-string saved values are converted to float to keep that rule; a saved int 3
				// becomes 3f.
				variables[(string)entry.Key] = entry.Value is string ? entry.Value : Convert.ToSingle(entry.Value, CultureInfo.InvariantCulture);
			}
			
			// Names from both the old and the new set are reported, so a dropped number falls to
			// 0. For example, old {a:1} and new {b:"x"} report a going from 1 to 0, and b is
			// skipped as 0 to 0.
			List<string> names = new List<string>(old.Keys);
			foreach(string name in variables.Keys) {
				if(!old.ContainsKey(name)) {
					names.Add(name);
				}
			}
			foreach(string name in names) {
				object before, after;
				old.TryGetValue(name, out before);
				variables.TryGetValue(name, out after);
				Notify(name, ToNumber(before), ToNumber(after));
			}
		}
	}
	
	public void SetVariable(string name) {
		Write(name, 1f);
	}
	
	public void SetVariable(string name, float value) {
		Write(name, value);
	}
	
	public void SetVariable(string name, string value) {
		Write(name, value);
	}
	
	public void ModifyVariable(string name, float delta) {
		// Reads the current number, which is 0 when unset or a non-numeric string, and stores a
		// float; a string "3" plus 2 becomes 5f.
		Write(name, GetVariable<float>(name) + delta);
	}
	
	public void ClearVariable(string name) {
		object before;
		if(variables.TryGetValue(name, out before)) {
			variables.Remove(name);
			// Removal is reported as a fall to 0, so nothing is heard for a variable that held 0
			// or a non-numeric string.
			Notify(name, ToNumber(before), 0f);
		}
	}
	
	public bool HasVariable(string name) {
		return variables.ContainsKey(name);
	}
	
	public bool IsVariableSet(string name) {
		object value;
		if(!variables.TryGetValue(name, out value)) {
			return false;
		}
		string text = value as string;
		// Strings count as set when not empty, numbers when not zero; a string "0" is set.
		return text != null ? text != string.Empty : (float)value != 0f;
	}
	
	public T GetVariable<T>(string name) {
		object value;
		variables.TryGetValue(name, out value);
		Type type = typeof(T);
		
		if(type == typeof(string)) {
			return (T)(object)(value == null ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture));
		}
		float number = ToNumber(value);
		if(type == typeof(int)) {
			// The cast truncates toward zero: 2.7 reads as 2, and -2.7 as -2.
			return (T)(object)(int)number;
		}
		return (T)Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
	}
	
	public void SubscribeToVariable(string name, VariableChanged handler) {
		VariableChanged current;
		subscribers.TryGetValue(name, out current);
		subscribers[name] = current + handler;
	}
	
	public void UnsubscribeFromVariable(string name, VariableChanged handler) {
		VariableChanged current;
		if(subscribers.TryGetValue(name, out current)) {
			current -= handler;
			if(current == null) {
				subscribers.Remove(name);
			}
			else {
				subscribers[name] = current;
			}
		}
	}
	
	public void SubscribeToPartialVariable(string prefix, PartialVariableChanged handler) {
		PartialVariableChanged current;
		partialSubscribers.TryGetValue(prefix, out current);
		partialSubscribers[prefix] = current + handler;
	}
	
	/// <summary>
	/// Forgets every variable without telling the subscribers, who stay subscribed.
	/// </summary>
	public void ClearVariables() {
		variables.Clear();
	}
	
	/// <summary>
	/// Drops every subscription whose handler belongs to owner.
	/// </summary>
	public void UnsubscribeAll(object owner) {
		Drop(subscribers, owner);
		Drop(partialSubscribers, owner);
	}
	
	private static void Drop<T>(Dictionary<string, T> handlers, object owner) where T : Delegate {
		// The keys are copied because entries are replaced or removed while looping.
		foreach(string name in new List<string>(handlers.Keys)) {
			Delegate kept = null;
			foreach(Delegate handler in handlers[name].GetInvocationList()) {
				if(handler.Target != owner) {
					kept = Delegate.Combine(kept, handler);
				}
			}
			if(kept == null) {
				handlers.Remove(name);
			}
			else {
				handlers[name] = (T)kept;
			}
		}
	}
	
	private void Write(string name, object value) {
		object before;
		variables.TryGetValue(name, out before);
		variables[name] = value;
		Notify(name, ToNumber(before), ToNumber(value));
	}
	
	private void Notify(string name, float before, float after) {
		// A change that leaves the number the same, such as "a" to "b" (both 0), is not announced.
		if(before == after) {
			return;
		}
		
		VariableChanged handler;
		if(subscribers.TryGetValue(name, out handler)) {
			handler(before, after);
		}
		
		// Matching handlers are gathered first, so a handler that subscribes a new prefix does not
		// change the dictionary mid-loop. An empty prefix matches every name.
		List<PartialVariableChanged> partials = new List<PartialVariableChanged>();
		foreach(KeyValuePair<string, PartialVariableChanged> partial in partialSubscribers) {
			if(name.StartsWith(partial.Key, StringComparison.Ordinal)) {
				partials.Add(partial.Value);
			}
		}
		foreach(PartialVariableChanged partial in partials) {
			partial(name, before, after);
		}
	}
	
	private static float ToNumber(object value) {
		if(value == null) {
			return 0f;
		}
		string text = value as string;
		if(text == null) {
			return (float)value;
		}
		float number;
		// Parsing uses the invariant culture, so "1.5" reads as 1.5 everywhere and unparsable text
		// reads as 0.
		return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0f;
	}
	
	void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}
}
