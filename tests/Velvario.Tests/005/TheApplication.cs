using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using AppKit;
using Velvario.ProjectMac;

namespace Velvario.Tests.App005
{
    /// <summary>The application, started as its start does with the arguments given, on the standard input given.</summary>
    static class TheApplication
    {
        public static void Main(TextReader input, params string[] args)
        {
            Console.SetIn(input);
            // Each run is a new process of the application: the errors an earlier run kept for tracking are not tracked again.
            AppDelegate.UntrackedExceptions.Clear();
            typeof(MainClass).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
        }

        /// <summary>Starts the application on the file with the script's steps on standard input; what a step threw is thrown.</summary>
        public static void Run(string path, params object[] steps)
        {
            var script = new Script(steps);
            Main(script, path);
            if (script.Failed != null) throw script.Failed;
        }

        /// <summary>What the run given wrote to standard error.</summary>
        public static string StandardError(Action run)
        {
            var error = new StringWriter();
            var standardError = Console.Error;
            Console.SetError(error);
            try
            {
                run();
            }
            finally
            {
                Console.SetError(standardError);
            }
            return error.ToString();
        }

        /// <summary>
        /// Standard input that types each line given; an action given between the lines runs on the main loop once
        /// the lines before it have run, and what it throws is kept for the test.
        /// </summary>
        public class Script : TextReader
        {
            readonly Queue<object> steps;
            public Exception Failed;

            public Script(object[] steps) => this.steps = new Queue<object>(steps);

            public override string ReadLine()
            {
                var app = NSApplication.SharedApplication;
                while (steps.Count > 0 && steps.Peek() is Action step)
                {
                    steps.Dequeue();
                    // Until the main loop runs, an invoke runs at once on the calling thread.
                    for (Thread ran = null; ran == null || ran == Thread.CurrentThread; Thread.Sleep(10))
                        app.InvokeOnMainThread(() => ran = Thread.CurrentThread);
                    // Posted again from the loop, so that the lines typed before run first.
                    using (var done = new ManualResetEventSlim())
                    {
                        app.InvokeOnMainThread(() => app.BeginInvokeOnMainThread(() =>
                        {
                            try { step(); }
                            catch (Exception e) { Failed ??= e; }
                            finally { done.Set(); }
                        }));
                        done.Wait();
                    }
                }
                return steps.Count > 0 ? (string)steps.Dequeue() : null;
            }
        }
    }
}
