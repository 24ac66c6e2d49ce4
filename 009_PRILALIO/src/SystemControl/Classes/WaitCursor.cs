/*
 * Swaps the WPF mouse override cursor for the span of a using block; a static stack shared by
 * every instance lets nested blocks restore in reverse order, and disposing the outermost one sets
 * the override back to null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Threading;

namespace PRILALIO.SystemControl.Classes
{
    public class WaitCursor : IDisposable
    {
         private static Stack<Cursor> s_Stack = new Stack<Cursor>();
		
        public WaitCursor(Cursor changeToCursor)
        {
            s_Stack.Push(changeToCursor);

            if (Mouse.OverrideCursor != changeToCursor)
            {
                Mouse.OverrideCursor = changeToCursor;
            }

            Thread.Sleep(15);
        }

        public void Dispose()
        {
            s_Stack.Pop();
            Cursor lastCursor = (s_Stack.Count > 0) ? s_Stack.Peek() : null;
            if (lastCursor != Mouse.OverrideCursor)
            {
                Mouse.OverrideCursor = lastCursor;
            }
        }
    }
}
