/*
 * Numeric error codes. 0 means success, 1–13 cover data generation and climate lookup failures,
 * 101–110 cover station, import, interpolation and database access failures, and 199 marks a
 * missing license.
 */
namespace MN8.Shared
{
	public enum DllErrorCodes
	{
		NoError = 0x0000,
		InterpolationNotPossible = 0x0001,
		GenerationOfDailyValuesForGhNotPossible = 0x0002,
		GenerationOfHourlyValuesForGhNotPossible = 0x0003,
		GenerationOfMinuteValuesForGhNotPossible = 0x0004,
		GenerationOfDhNotPossible = 0x0005,
		GenerationOfTaNotPossible = 0x0006,
		GenerationOfFfNotPossible = 0x0007,
		GenerationOfRrNotPossible = 0x0008,
		GenerationOfTdNotPossible = 0x0009,
		/// <summary>
		/// From here on the values are written in decimal, so 10 is the same as 0x000A.
		/// </summary>
		GenerationOfGLongNotPossible = 10,
		GenerationOfSdNotPossible = 11,
		ClimateDataNotFound = 12,
		WrongGuid = 13,

		UnknownWmo = 101,
		CalculationOfVariableMonthlyTaNotPossible = 102,
		CalculationOfVariableMonthlyGaNotPossible = 103,
		NoTmy3DatasetFound = 104,
		HourlyImportFileInvalid = 105,
		IncorrigibleTimezoneInHourlyImportFIle = 106,
		InterpolationGhNotPossible = 107, // GH interpolation, kriging at least two stations
		InterpolationGhSatNotPossible = 108, // GH interpolation, SAT interpolation
		InterpolationTaNotPossible = 109, // TA interpolation
		NoDbAccess = 110,

		NoLicenseFound = 199 // No license that covers that station
	}
}
