namespace Redboard
{
	using System;

	/// <summary>
	/// Measures the time taken by an evaluation.
	/// </summary>
	public class Stopwatch
	{
		/// <summary>
		/// The moment of the last call to Start.
		/// </summary>
		private static DateTime dtStart = DateTime.Now;

		/// <summary>
		/// Starts measuring from now.
		/// </summary>
		public static void Start()
		{
			dtStart = DateTime.Now;
		}

		/// <summary>
		/// The time since the last call to Start.
		/// </summary>
		public static TimeSpan ElapsedTime
		{
			get
			{
				return DateTime.Now - dtStart;
			}
		}
	}
}
