/*
 * Month-keyed satellite data access: month checks, data and meta file lookup, and per-month
 * geodata.
 */
using RdmTools.Lib.GeoData;

namespace MN8.Shared.Helper
{
	public interface ISateliteData
	{
		void Dispose();

		void CheckValidMonth(short monthNumber);

		string GetDataFile(short monthNumber);

		string GetMetaFile(short monthNumber);

		RcpGeoData GetGeoDataForMonth(short monthNumber);
	}
}
