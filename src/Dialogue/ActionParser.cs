using UnityEngine;
using System;
using System.Globalization;

namespace Dialogue
{
	/// <summary>
	/// One effect line, read once and run on demand. Words are split at spaces; the operation is
	/// not case sensitive.
	///   SET name            sets the flag name
	///   CLEAR name          clears name
	///   ASSIGN name value   a number when value reads as one, else the rest of the line as a string
	///   MODIFY name delta   adds the number delta to name
	///   SIGNAL name         GameController.get.SendSignal(name)
	/// A line that cannot be read logs an error naming id when run, and Run returns false.
	/// </summary>
	public class ActionParser : IScriptCommand
	{
		public readonly string script;
		public readonly string id;
		public readonly string variable;

		protected readonly bool signal;
		protected readonly VariableOperation operation;
		protected readonly string value;
		protected readonly bool isNumber;
		protected readonly float number;
		protected readonly bool valid;

		public ActionParser(string script, string id)
		{
			this.script = script;
			this.id = id;

			string[] words = script.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length < 2)
			{
				return;
			}

			if(string.Equals(words[0], "SIGNAL", StringComparison.OrdinalIgnoreCase))
			{
				signal = true;
				value = words[1];
				valid = words.Length == 2;
				return;
			}

			if(!TryParseName(words[0], out operation))
			{
				return;
			}
			variable = words[1];

			switch(operation)
			{
			case VariableOperation.SET:
			case VariableOperation.CLEAR:
				valid = words.Length == 2;
				break;
			case VariableOperation.ASSIGN:
				if(words.Length == 3)
				{
					value = words[2];
					isNumber = float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
					valid = true;
				}
				break;
			case VariableOperation.MODIFY:
				valid = words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
				break;
			}
		}

		public bool Run(Conversation conversation)
		{
			if(!valid)
			{
				Debug.LogError("Cannot read the effect \"" + script + "\" of " + id);
				return false;
			}

			if(signal)
			{
				GameController.get.SendSignal(value);
				return true;
			}

			switch(operation)
			{
			case VariableOperation.SET:
				InfoController.get.SetVariable(variable);
				break;
			case VariableOperation.CLEAR:
				InfoController.get.ClearVariable(variable);
				break;
			case VariableOperation.ASSIGN:
				if(isNumber)
				{
					InfoController.get.SetVariable(variable, number);
				}
				else
				{
					InfoController.get.SetVariable(variable, value);
				}
				break;
			case VariableOperation.MODIFY:
				InfoController.get.ModifyVariable(variable, number);
				break;
			}
			return true;
		}

		/// <summary>
		/// Reads an enum value by its name, ignoring case; numbers are not names.
		/// </summary>
		internal static bool TryParseName<T>(string word, out T value)
		{
			foreach(string name in Enum.GetNames(typeof(T)))
			{
				if(string.Equals(name, word, StringComparison.OrdinalIgnoreCase))
				{
					value = (T)Enum.Parse(typeof(T), name);
					return true;
				}
			}
			value = default(T);
			return false;
		}
	}

	/// <summary>
	/// A reply condition, read once; Run tells whether it holds now. Unset variables read 0.
	///   IF name                  name is set
	///   IF_NOT name              name is not set
	///   GREATER_THEN name n      (also LESS_THEN, EQUAL, GREATER_THEN_EQUAL, LESS_THEN_EQUAL) compares
	///                            the number in name with n
	///   NONE                     always holds
	/// A line that cannot be read logs an error naming id when run, and never holds.
	/// </summary>
	public class ConditionParser : IScriptCommand
	{
		public readonly string script;
		public readonly string id;
		public readonly string variable;

		protected readonly VARIABLE_CONDITION condition;
		protected readonly float number;
		protected readonly bool valid;

		public ConditionParser(string script, string id)
		{
			this.script = script;
			this.id = id;

			string[] words = script.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0 || !ActionParser.TryParseName(words[0], out condition))
			{
				return;
			}

			switch(condition)
			{
			case VARIABLE_CONDITION.NONE:
				valid = words.Length == 1;
				break;
			case VARIABLE_CONDITION.IF:
			case VARIABLE_CONDITION.IF_NOT:
				valid = words.Length == 2;
				break;
			default:
				valid = words.Length == 3 && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
				break;
			}
			if(valid && words.Length > 1)
			{
				variable = words[1];
			}
		}

		public bool Run(Conversation conversation)
		{
			if(!valid)
			{
				Debug.LogError("Cannot read the condition \"" + script + "\" of " + id);
				return false;
			}

			switch(condition)
			{
			case VARIABLE_CONDITION.IF:
				return InfoController.get.IsVariableSet(variable);
			case VARIABLE_CONDITION.IF_NOT:
				return !InfoController.get.IsVariableSet(variable);
			case VARIABLE_CONDITION.GREATER_THEN:
				return InfoController.get.GetVariable<float>(variable) > number;
			case VARIABLE_CONDITION.LESS_THEN:
				return InfoController.get.GetVariable<float>(variable) < number;
			case VARIABLE_CONDITION.EQUAL:
				return InfoController.get.GetVariable<float>(variable) == number;
			case VARIABLE_CONDITION.GREATER_THEN_EQUAL:
				return InfoController.get.GetVariable<float>(variable) >= number;
			case VARIABLE_CONDITION.LESS_THEN_EQUAL:
				return InfoController.get.GetVariable<float>(variable) <= number;
			}
			return true;
		}
	}
}
