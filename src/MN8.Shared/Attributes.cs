using System;
using System.ComponentModel;

namespace MN8.Shared.Helper
{

  /// <summary>
  /// Provides a way to get a Description from an enum.
  /// </summary>
  public static class Attributes
  {

    /// <summary>
    /// Return the description from the Description attribute of an enumerated instance.
    /// In order to do so this code uses .NET reflection calls to inspect the attributes
    /// of your enumerated type. The following method does the work:
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string Description(this Enum value)
    {
      // GetField finds nothing when ToString is not a single member name, e.g. combined flags or
      // an undefined number. The name or number is then returned as is.
      var fieldInfo = value.GetType().GetField(value.ToString());
      if (fieldInfo == null)
        return value.ToString();

      // Only the first DescriptionAttribute is used. Inherited ones are ignored.
      var enumAttributes = (DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(DescriptionAttribute), false);

      return enumAttributes.Length > 0 ? enumAttributes[0].Description : value.ToString();
    }
  }
}
