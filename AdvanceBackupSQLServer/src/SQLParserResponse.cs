/*
 * Carries progress readings as a plain data object with no logic; every value except the
 * incremental flag is stored as a string, so callers format and parse numbers themselves.
 */
#region Namespaces

#region System References


#endregion

#region Application Definied References

#endregion

#endregion

namespace AdvanceBackup.SQLServer
{
	public class SQLParserResponse
	{
		public string ProgressStatus
		{
			get;
			set;
		}
		public string ProgressPercentage
		{
			get;
			set;
		}
		public string TotElapsedTime
		{
			get;
			set;
		}
		public string TotTimeLeft
		{
			get;
			set;
		}
		/// <summary>
		/// The only non-string member; it stays false until a caller sets it.
		/// </summary>
		public bool IsIncrementalBackup
		{
			get;
			set;
		}
		public string CompletedFiles
		{
			get;
			set;
		}
		public string RemainingFiles
		{
			get;
			set;
		}
		public string FileName
		{
			get;
			set;
		}
		public string fCumSize
		{
			get;
			set;
		}
		public string fTottrfrate
		{
			get;
			set;
		}
		public string fTrfrate
		{
			get;
			set;
		}
		public string CompletedSize
		{
			get;
			set;
		}
		public string RemainingSize
		{
			get;
			set;
		}
	}
}
