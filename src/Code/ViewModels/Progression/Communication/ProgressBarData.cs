/*
 * Holds the list of progress bar entries for a progression view.
 */
using System.Collections.Generic;

namespace BoardKings.Progression.Communication
{
	public class ProgressBarData
	{
		public List<ProgressBarEntry> ProgressBarEntries { get; set; }
	}
}
