// Stand-in for scan engine 3, a separate program this project does not hold: it prints the
// arguments it was started with and returns.
using System;

namespace TSScanEngine
{
    static class Engine
    {
        static int Main(string[] args)
        {
            Console.WriteLine("TSScanEngine 3 arguments: " + string.Join(" ", args));
            return 0;
        }
    }
}
