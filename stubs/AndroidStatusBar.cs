// Stand-in for the Android status-bar plug-in: it keeps the state and writes it out when set.
using System;

namespace AndroidStatusBarTools
{
    public static class AndroidStatusBar
    {
        public enum States { Unknown, VisibleOverContent }

        static States state;

        public static States statusBarState
        {
            get => state;
            set
            {
                state = value;
                Console.WriteLine("Status bar: " + value);
            }
        }
    }
}
