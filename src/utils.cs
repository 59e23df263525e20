/*
 * Declares delegate types for callbacks that carry a table, a string, a message or a value change.
 */
using System.Collections.Generic;

public delegate void TableCallback(Dictionary<string, string> value);
public delegate void StringCallback(string value);
public delegate void VariableChanged(float before, float after);

public delegate void SignalHandler(string message);

public delegate void Callback();

public delegate void ProcessInput();

/// <summary>
/// Like VariableChanged, with the variable's name passed as an extra first argument.
/// </summary>
public delegate void PartialVariableChanged(string variable, float before, float after);
