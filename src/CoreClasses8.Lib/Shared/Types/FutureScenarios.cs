/*
 * Climate scenario choices, each with a display label; None is listed first, so it is the enum's
 * default value 0.
 */
using System.ComponentModel;

namespace MN8.Shared.Types
{
	public enum FutureScenarios
	{
		[Description("None")]
		None,
		
		[Description("RPC 2.6")]
		Rcp26,
		
		[Description("RPC 4.5")]
		Rcp45,
		
		[Description("RPC 8.5")]
		Rcp85,
		
		[Description(@"Climate-fit.city RCP 4.5")]
		ClimateFitCityRCP45,
		
		[Description(@"Climate-fit.city RCP 8.5")]
		ClimateFitCityRCP85
	}
}
