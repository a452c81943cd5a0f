/*
 * Returns a key's translation through TranslationData's Value, cast to string.
 */
namespace MN8.Shared.Translation
{
  public static class StringTranslateExtension
  {
    public static string Translate(this string str)
    {
      return (string)new TranslationData(str).Value;
    }
  }
}
