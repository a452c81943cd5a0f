/*
 * Looks up translations by key and lists the cultures it offers.
 */
using System.Collections.Generic;
using System.Globalization;

namespace MN8.Shared.Translation
{
	public interface ITranslationProvider
	{
		object Translate(string key);

		IEnumerable<CultureInfo> Languages { get; }
	}
}
