// Description: Struct to hold sequence data

namespace FB2LibDB
{
	/// <summary>
	/// Pairs a sequence id with the book's number in it; the number may be absent.
	/// </summary>
	public struct SequenceData
	{
		public int SequenceId { get; set; }
		public int? SequenceNumber { get; set; }
	}
}
