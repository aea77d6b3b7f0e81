/*
 * Holds inspection tallies; the two OK counts are computed from the total rather than stored.
 */
namespace Peldevio.AOI.Inspecting
{
	internal class InspectionsSummary
	{
		public int TotalCount { get; set; }
		public int AlarmedCount { get; set; }
		public int DefectCount { get; set; }
		/// <summary>
		/// Example: total 10 with 3 defects gives 7.
		/// </summary>
		public int OKCount { get { return this.TotalCount-this.DefectCount; } } 
		public int PassOKCount { get { return this.TotalCount - this.AlarmedCount; } } 
		public int IncomingCount { get; set; }
	}
}
