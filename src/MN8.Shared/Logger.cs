using System;
using Serilog;
using Serilog.Core;
using Serilog.Events;

namespace MN8.Shared.Logging
{
  /// <summary>
  /// Logger helping class
  /// </summary>
  public static class Logger
  {
    /// <summary>
    /// Until SetLogger is called, every logging call is silently dropped.
    /// </summary>
    private static ILogger _logger;

    /// <summary>
    /// Set the logger to be used.
    /// </summary>
    /// <param name="logger"></param>
    public static void SetLogger(ILogger logger)
    {
      _logger = logger;
    }

    public static void Exception(Exception e)
    {
      // A null exception throws NullReferenceException here.
      if (e.InnerException == null)
        _logger?.Error("An error occurred: {ex}", e);
      else
        _logger?.Error("An error occurred: {ex}, Inner: {inner}", e, e.InnerException);
    }

    public static void Information(string message)
    {
      _logger?.Information(message);
    }
  }
}
