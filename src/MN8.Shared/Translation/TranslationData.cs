namespace MN8.Shared.Translation
{
  /// <summary>
  /// The translation of one key in the current language.
  /// </summary>
  public class TranslationData
  {
    private readonly string _key;

    public TranslationData(string key)
    {
      _key = key;
    }

    public object Value
    {
      get { return TranslationManager.Instance.Translate(_key); }
    }
  }
}
