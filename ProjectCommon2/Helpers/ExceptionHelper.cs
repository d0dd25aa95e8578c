/*
 * Rethrows a given exception. Throw is the enum's only named value, so the one-argument call
 * always throws, and the stack trace starts again at this method.
 */
using System;

namespace ProjectCommon2.Helpers
{
    public static class ExceptionHelper
    {
        public enum ThrowAction
        {
            Throw
        }

        public static void Throw(Exception ex)
        {
            Throw(ex, ThrowAction.Throw);
        }

        public static void Throw(Exception ex, ThrowAction action)
        {
            if (action == ThrowAction.Throw)
            {
                throw ex;
            }
        }
    }
}
