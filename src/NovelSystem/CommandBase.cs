/*
 * Base for every script command: subclasses override Parse to read their parameter text and
 * Execute to run as a coroutine against the main system. SplitCommand first moves an optional
 * parenthesized option group into _options, then splits the rest on commas and checks the count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace NovelSystem
{
	public abstract class CommandBase
	{
		protected List<string> _options;

		protected CommandBase()
		{
		}

		public CommandType GetCommandType()
		{
			// Derived from the runtime class name, so renaming a subclass changes its command
			// type.
			return Utility.GetCommandType(GetType().Name);
		}

		public virtual string GetAssetName()
		{
			return null;
		}

		public virtual void Parse(string val)
		{
		}

		protected string[] SplitCommand(string val, int length)
		{
			val = ParseOptions(val);
			string[] vals = val.Split(',');
			// A wrong count triggers the error action and a log, but the array is still returned.
			if (vals.Length != length)
			{
				MainSystem.ErrorAction();
				Debug.LogError("Size error. val: " + val);
			}
			return vals;
		}

		private string ParseOptions(string val)
		{
			// Optional leading comma plus a parenthesized list of word characters, commas, dots
			// and hyphens; "1,fade,(loop,2)" gives options "loop" and "2" and leaves "1,fade".
			Regex regex = new Regex(",?\\((?<options>[\\w,.-]+)\\)");
			Match match = regex.Match(val);
			if (match.Success)
			{
				string[] options = match.Groups["options"].Value.Split(',');
				// Stays null when no group is present; only the first group is kept, though every
				// match is removed.
				_options = new List<string>(options);
				val = regex.Replace(val, string.Empty);
			}
			return val;
		}

		public abstract IEnumerator Execute(MainSystem system);
	}
}
