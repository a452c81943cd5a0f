/*
 * Passes TranslationManager.LanguageChanged to listeners through the WPF weak event pattern, so
 * subscribing does not keep a listener alive. The static add and remove methods go through one
 * lazily created manager. The base class hooks a source's event through StartListening when that
 * source gets its first listener and unhooks it through StopListening, while OnLanguageChanged
 * hands each raise to DeliverEvent.
 */
using System.Windows;

namespace MN8.Shared.Translation
{
  public class LanguageChangedEventManager : WeakEventManager
  {
    public static void AddListener(TranslationManager source, IWeakEventListener listener)
    {
      CurrentManager.ProtectedAddListener(source, listener);
    }

    public static void RemoveListener(TranslationManager source, IWeakEventListener listener)
    {
      CurrentManager.ProtectedRemoveListener(source, listener);
    }

    void OnLanguageChanged(object sender, System.EventArgs e)
    {
      // if we have a "default" manager, then deliver the event using it
      if (CurrentManager != null)
      {
        this.DeliverEvent(sender, e);
      }
    }

    protected override void StartListening(object source)
    {
      TranslationManager typedSource = (TranslationManager)source;
      typedSource.LanguageChanged += OnLanguageChanged;
    }

    protected override void StopListening(object source)
    {
      TranslationManager typedSource = (TranslationManager)source;
      typedSource.LanguageChanged -= OnLanguageChanged;
    }

    private static LanguageChangedEventManager CurrentManager
    {
      get
      {
        System.Type type = typeof(LanguageChangedEventManager);
        // GetCurrentManager returns null until a manager of this type has been registered, so the
        // first access creates and stores one.
        LanguageChangedEventManager manager = (LanguageChangedEventManager)GetCurrentManager(type);
        if (manager == null)
        {
          manager = new LanguageChangedEventManager();
          SetCurrentManager(type, manager);
        }
        return manager;
      }
    }
  }
}
