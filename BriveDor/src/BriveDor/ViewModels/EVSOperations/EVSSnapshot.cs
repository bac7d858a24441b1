using System;

namespace BriveDor.ViewModels.EVSOperations
{
    /// <summary>
    /// The period a snapshot listing shows: the account as it was at EndDate (from the start of
    /// the account's history).
    /// </summary>
    public class EVSSnapshot
    {
        public EVSSnapshot(DateTime endDate)
        {
            StartDate = new DateTime(1970, 1, 1);
            EndDate = endDate;
        }

        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
