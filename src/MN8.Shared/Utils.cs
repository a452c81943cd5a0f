using System;
using System.IO;

namespace MN8.Shared
{
  public class Utils
  {
    /// <summary>
    /// Reads the response stream from the web.
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    public string GetWebExceptionMessage(Exception e)
    {
      if (e is System.Net.WebException)
      {
        var  message = ((System.Net.WebException) e).Response?.GetResponseStream();
        if (message != null) return new StreamReader(message).ReadToEnd();
      }
      return null;
    }
  }
}
