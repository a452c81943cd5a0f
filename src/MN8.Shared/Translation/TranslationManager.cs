using System;
using System.Globalization;

namespace MN8.Shared.Translation
{
  /// <summary>
  /// The one translation manager: translates keys through the application's provider
  /// into the current language.
  /// </summary>
  public class TranslationManager
  {
    private static readonly TranslationManager _translationManager = new TranslationManager();
    private CultureInfo _currentLanguage = CultureInfo.CurrentUICulture;

    /// <summary>
    /// Raised when another language is set.
    /// </summary>
    public event EventHandler LanguageChanged;

    public static TranslationManager Instance
    {
      get { return _translationManager; }
    }

    public CultureInfo CurrentLanguage
    {
      get { return _currentLanguage; }
      set
      {
        if (value.Equals(_currentLanguage)) return;
        _currentLanguage = value;
        LanguageChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// The provider handed in by the application, e.g. a <see cref="ResxTranslationProvider"/>.
    /// </summary>
    public ITranslationProvider TranslationProvider { get; set; }

    /// <summary>
    /// Returns the provider's text for the key, or the key itself where there is none.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public object Translate(string key)
    {
      return TranslationProvider?.Translate(key) ?? key;
    }
  }
}
