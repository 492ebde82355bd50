/*
 * Holds a named command list with protocol, hex-display and cycle flags, and a delay that defaults
 * to 30.
 */
using System;
using System.Collections.Generic;
using GenericSaveForm;

namespace DataEngine
{
	[Serializable]
	public class ConfigContainer
	{
		public string Name;
		public bool IsCCtalk;
		public bool IsHex;
		public bool InCycle;
		public List<ICommonItem> Commands = new List<ICommonItem>();
		public int Delay = 30;
	}
}
