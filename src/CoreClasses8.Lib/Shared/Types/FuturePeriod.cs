/*
 * Future climate periods, each tagged with its year range as a Description.
 */
using System.ComponentModel;

namespace MN8.Shared.Types
{
	public enum FuturePeriod
	{
		[Description("2021-2040")]
		From2021To2040, 
		
		[Description("2046-2065")]
		From2046To2065,
		
		[Description("2071-2090")]
		From2071To2090
	}
}
