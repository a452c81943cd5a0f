/*
 * Looks up translated strings from .resx resources for the language TranslationManager currently
 * holds, and lists five offered cultures.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using MN8.Shared;

namespace MN8.Shared.Translation
{
  public class ResxTranslationProvider : ITranslationProvider
  {
    private readonly ResourceManager _resourceManager;

    public ResxTranslationProvider(string baseName, Assembly assembly)
    {
      _resourceManager = new ResourceManager(baseName, assembly);
    }

    public object Translate(string key)
    {
      // The lookup ignores case, so keys that differ only in case find the same resource; a
      // missing key yields null.
      _resourceManager.IgnoreCase = true;
      return _resourceManager.GetString(key, TranslationManager.Instance.CurrentLanguage);
    }

    public IEnumerable<CultureInfo> Languages
    {
      get
      {
        // Each enumeration creates new CultureInfo instances.
        yield return new CultureInfo("de");
        yield return new CultureInfo("en");
        yield return new CultureInfo("fr");
        yield return new CultureInfo("it");
        yield return new CultureInfo("es");
      }
    }
  }
}
