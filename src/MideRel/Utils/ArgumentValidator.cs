/*
 * Guards arguments: a null one throws ArgumentNullException carrying the given name.
 */
using System;

namespace MideRel.Utils {
  public static class ArgumentValidator {
    public static void AssertNotNull(object argument, string argumentName) {
      if(argument == null) {
        throw new ArgumentNullException(argumentName);
      }
    }
  }
}
