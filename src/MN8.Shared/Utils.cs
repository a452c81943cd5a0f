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
        // Returns the body only for a WebException with a response. Any other exception, or no
        // response, gives null.
        var  responseStream = ((System.Net.WebException) e).Response?.GetResponseStream();
        if (responseStream != null) return new StreamReader(responseStream).ReadToEnd();
      }
      return null;
    }
  }
}
