using System;

namespace Assets.Scripts.Common.Environment
{
	// Represents a reward based video ad event.
	public class RewardEventArgs : EventArgs
	{
		public RewardEventArgs() {}

		public double Amount
		{
			get;
			set;
		}

		public string Type
		{
			get;
			set;
		}

		/// <summary>
		/// Stays false until whoever raises the event sets it.
		/// </summary>
		public bool IsComplete {get;set;}
	}
}
